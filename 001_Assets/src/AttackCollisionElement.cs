/*
 * Holds one attack collision row, the code values its byte fields are expected to hold, and two
 * runtime effect slots. Shape, occur, vanish, special and element codes are plain enumerations.
 * The hit target codes are bit flags that combine with OR and are isolated with the MASK
 * constants. AttackCollisionData fills the fields from binary data, and the constructor starts the
 * string fields as empty rather than null.
 */
using UnityEngine;

/*
 * AttackCollision.xls で定義されたものがもつデータ
 */
public class AttackCollisionElement
{
    /// <summary>
    /// Shape codes run from 1 to 4 and are the values expected in shape_type; 0, the constructor
    /// default, matches none of them.
    /// </summary>
    public const byte SHAPE_TYPE_SPHERE = 1;       // 球
    public const byte SHAPE_TYPE_CYLINDER = 2;     // 円柱
    public const byte SHAPE_TYPE_CONE = 3;         // 円錐
    public const byte SHAPE_TYPE_CYLINDER_2 = 4;   // 円柱(高さを半径で割って開いた角度)
    /// <summary>
    /// Target codes 1, 2, 4 and 8 each occupy a single bit of hit_target.
    /// </summary>
    public const byte HIT_TARGET_ENEMY = 1;        // 当たり対象：敵
    public const byte HIT_TARGET_FRIEND = 2;       // 当たり対象：味方
    /// <summary>
    /// Combined targets are ORs of the single bits: for example enemy 1 | friend 2 = 3, self 4 |
    /// enemy 1 = 5, and all four bits give HIT_TARGET_ALL = 15.
    /// </summary>
    public const byte HIT_TARGET_FRIEND_ENEMY = (HIT_TARGET_ENEMY | HIT_TARGET_FRIEND);    // 当たり対象：味方、かつ、敵
    public const byte HIT_TARGET_SELF = 4;         // 当たり対象：自分
    public const byte HIT_TARGET_SELF_ENEMY = (HIT_TARGET_SELF | HIT_TARGET_ENEMY);    // 当たり対象：自分、かつ、敵
    public const byte HIT_TARGET_SELF_FRIEND = (HIT_TARGET_SELF | HIT_TARGET_FRIEND);    // 当たり対象：自分、かつ、味方
    public const byte HIT_TARGET_PT = 8;           // 当たり対象：ＰＴメンバー
    public const byte HIT_TARGET_SELF_PT = (HIT_TARGET_SELF | HIT_TARGET_PT);           // 当たり対象：自分、かつ、ＰＴメンバー
    public const byte HIT_TARGET_ALL = (HIT_TARGET_ENEMY | HIT_TARGET_FRIEND | HIT_TARGET_SELF | HIT_TARGET_PT);    // 当たり対象：全ての対象
    /// <summary>
    /// The masks equal the single target bits, so ANDing a stored target with one of them isolates
    /// that bit; for example 5 &amp; HIT_TARGET_MASK_SELF is 4, which is nonzero, so a
    /// self-and-enemy target includes self.
    /// </summary>
    public const byte HIT_TARGET_MASK_ENEMY   = HIT_TARGET_ENEMY;
    public const byte HIT_TARGET_MASK_FRIEND  = HIT_TARGET_FRIEND;
    public const byte HIT_TARGET_MASK_SELF    = HIT_TARGET_SELF;
    public const byte HIT_TARGET_MASK_PT      = HIT_TARGET_PT;
    /// <summary>
    /// These codes, like the vanish codes below, start at 1, so the constructor's 0 matches none of
    /// them.
    /// </summary>
    public const byte OCCUR_TYPE_NORMAL = 1;       // 範囲発生タイプ：通常
    public const byte OCCUR_TYPE_BALL = 2;         // 範囲発生タイプ：ボール
    public const byte OCCUR_TYPE_LAND = 3;         // 範囲発生タイプ：地中
    public const byte HIT_TARGET_VANISH = 1;       // 判定対象消失フラグ：消失あり
    public const byte HIT_TARGET_NO_VANISH = 2;    // 判定対象消失フラグ：消失なし
    public const byte DAMAGE_MAIN_TYPE_DAMAGE = 1; // ダメージ本幹種別：ダメージ
    public const byte DAMAGE_MAIN_TYPE_BUFF = 2;   // ダメージ本幹種別：バフ
    public const byte DAMAGE_MAIN_TYPE_DEBUFF = 3; // ダメージ本幹種別：デバフ
    /// <summary>
    /// Special types are consecutive codes from 1 to 13 rather than bits; for example 3 equals 1 |
    /// 2.
    /// </summary>
    public const byte DAMAGE_SPECIAL_TYPE_PROVOKE = 1;    // ダメージ特殊発動種別：挑発
    public const byte DAMAGE_SPECIAL_TYPE_INSANE = 2;     // ダメージ特殊発動種別：発狂
    public const byte DAMAGE_SPECIAL_TYPE_DEFENSE = 3;    // ダメージ特殊発動種別：防御行動
    public const byte DAMAGE_SPECIAL_TYPE_STUN = 4;       // ダメージ特殊発動種別：スタン
    public const byte DAMAGE_SPECIAL_TYPE_TEMPTATION = 5; // ダメージ特殊発動種別：魅惑
    public const byte DAMAGE_SPECIAL_TYPE_DESTRUCTION = 6;// ダメージ特殊発動種別：崩壊
    public const byte DAMAGE_SPECIAL_TYPE_SILENCE = 7;    // ダメージ特殊発動種別：沈黙
    public const byte DAMAGE_SPECIAL_TYPE_RECOVERY_BAD_STATUS = 8;    // ダメージ特殊発動種別：状態異常回復
    public const byte DAMAGE_SPECIAL_TYPE_HP_HEAL       = 9;    // ダメージ特殊発動種別：HP回復
    public const byte DAMAGE_SPECIAL_TYPE_DIVINE_PROTECTION = 10;    // ダメージ特殊発動種別：神の加護
    public const byte DAMAGE_SPECIAL_TYPE_BLESSING  = 11;    // ダメージ特殊発動種別：恩恵
    public const byte DAMAGE_SPECIAL_TYPE_CANCEL_BUFF  = 12;    // ダメージ特殊発動種別：バフ解除
    public const byte DAMAGE_SPECIAL_TYPE_HIDE = 13;    // ダメージ特殊発動種別：潜伏
    public const byte DAMAGE_CHARACTERISTIC_PHYSICAL = 1;  // ダメージ特性タイプ：物理
    public const byte DAMAGE_CHARACTERISTIC_MAGIC = 2;     // ダメージ特性タイプ：魔導
    /// <summary>
    /// Element codes are signed; 0 means no element, and the six base elements are 1 to 6.
    /// </summary>
    public const sbyte DAMAGE_ELEMENT_NORMAL = 0;          // ダメージ属性無し
    public const sbyte DAMAGE_ELEMENT_FIRE = 1;            // ダメージ属性：火
    public const sbyte DAMAGE_ELEMENT_WATER = 2;           // ダメージ属性：水
    public const sbyte DAMAGE_ELEMENT_WIND = 3;            // ダメージ属性：風
    public const sbyte DAMAGE_ELEMENT_EARTH = 4;           // ダメージ属性：地
    public const sbyte DAMAGE_ELEMENT_LIGHT = 5;           // ダメージ属性：光
    public const sbyte DAMAGE_ELEMENT_DARK = 6;            // ダメージ属性：闇

    /// <summary>
    /// Higher tiers repeat the six elements in steps of 10 starting at 11: tier t of base element e
    /// is 10*(t-1)+e, so water (2) at tier 4 is 32 and dark (6) at tier 5 is 46.
    /// </summary>
    public const sbyte DAMAGE_ELEMENT_FIRE2  = 11;            // ダメージ属性：火2
    public const sbyte DAMAGE_ELEMENT_WATER2 = 12;            // ダメージ属性：水2
    public const sbyte DAMAGE_ELEMENT_WIND2  = 13;            // ダメージ属性：風2
    public const sbyte DAMAGE_ELEMENT_EARTH2 = 14;            // ダメージ属性：地2
    public const sbyte DAMAGE_ELEMENT_LIGHT2 = 15;            // ダメージ属性：光2
    public const sbyte DAMAGE_ELEMENT_DARK2  = 16;            // ダメージ属性：闇2
    public const sbyte DAMAGE_ELEMENT_FIRE3  = 21;            // ダメージ属性：火3
    public const sbyte DAMAGE_ELEMENT_WATER3 = 22;            // ダメージ属性：水3
    public const sbyte DAMAGE_ELEMENT_WIND3  = 23;            // ダメージ属性：風3
    public const sbyte DAMAGE_ELEMENT_EARTH3 = 24;            // ダメージ属性：地3
    public const sbyte DAMAGE_ELEMENT_LIGHT3 = 25;            // ダメージ属性：光3
    public const sbyte DAMAGE_ELEMENT_DARK3  = 26;            // ダメージ属性：闇3
    public const sbyte DAMAGE_ELEMENT_FIRE4  = 31;            // ダメージ属性：火4
    public const sbyte DAMAGE_ELEMENT_WATER4 = 32;            // ダメージ属性：水4
    public const sbyte DAMAGE_ELEMENT_WIND4  = 33;            // ダメージ属性：風4
    public const sbyte DAMAGE_ELEMENT_EARTH4 = 34;            // ダメージ属性：地4
    public const sbyte DAMAGE_ELEMENT_LIGHT4 = 35;            // ダメージ属性：光4
    public const sbyte DAMAGE_ELEMENT_DARK4  = 36;            // ダメージ属性：闇4
    public const sbyte DAMAGE_ELEMENT_FIRE5  = 41;            // ダメージ属性：火5
    public const sbyte DAMAGE_ELEMENT_WATER5  = 42;            // ダメージ属性：水5
    public const sbyte DAMAGE_ELEMENT_WIND5  = 43;            // ダメージ属性：風5
    public const sbyte DAMAGE_ELEMENT_EARTH5 = 44;            // ダメージ属性：地5
    public const sbyte DAMAGE_ELEMENT_LIGHT5 = 45;            // ダメージ属性：光5
    public const sbyte DAMAGE_ELEMENT_DARK5  = 46;            // ダメージ属性：闇5

    /// <summary>
    /// Key under which AttackCollisionData stores and finds this row.
    /// </summary>
    public int hit_area_no;                 ///< 攻撃判定ＩＤ
    public string display_effect_id;             ///< 表示演出ＩＤ
    public float display_effect_start_time;  ///< 演出開始時間
    public float display_effect_exist_time;  ///< 演出存在時間
    public string display_sound_id;              ///< 表示音ＩＤ
    public float display_sound_start_time;   ///< 音開始時間
    public float judgement_start_time;       ///< 判定開始時間
    public float judgement_exist_time;       ///< 判定存在時間
    public byte shape_type;              ///< 形状タイプ
    public float shape_radius;               ///< 形状半径
    public float shape_vertical_angle;       ///< 形状線方向の垂直角度
    public float shape_horizontal_angle;     ///< 形状線方向の水平角度
    public float shape_length;               ///< 形状長さ
    public float shape_center_angle;         ///< 形状中心角度
    /// <summary>
    /// Declared as short although the target constants are bytes, because AttackCollisionData may
    /// read a 16-bit value into it.
    /// </summary>
    public short hit_target;  ///< 当たり対象
    public byte occur_type;              ///< 範囲発生タイプ
    public byte hit_target_vanish;       ///< 判定対象消失フラグ
    public byte multistage_damage_count; ///< 多段ダメージ回数
    public float multistage_damage_interval; ///< 多段ダメージインターバル
    public float periphery_damage_coefficient; ///< 外縁ダメージ係数
    public byte damage_special_type;     ///< ダメージ特殊発動種別
    public sbyte damage_element;               ///< ダメージ属性
    public float damage_player_coefficient;  ///< ダメージ係数（Pｔメンバー用）
    public float damage_monster_coefficient; ///< ダメージ係数（モンスター用）
    public string damage_effect_id;              ///< ダメージ演出ＩＤ
    public float damage_effect_start_time;   ///< ダメージ演出開始時間
    public float damage_effect_exist_time;   ///< ダメージ演出存在時間
    public string damage_sound_id;               ///< ダメージ音ＩＤ
    public float     damage_sound_start_time;    ///< ダメージ音開始時間
    public byte hit_attribute_type;            ///< 当たり属性種別
    public bool invalid_hit_on_dodge;         ///< 回避中の当たり判定対象外フラグ（true：対象外、false：対象）
    public bool dead_end_effect;            ///< 死亡エンドエフェクト表示フラグ

    // ここから下
    // 実行時のデータはGarbageCollectを避けるため、ここに記録する
    public EffectElement dispEffectElement;
    /// <summary>
    /// Neither effect slot is read from data or set by the constructor; both start null until
    /// runtime code assigns them.
    /// </summary>
    public EffectElement hitEffectElement;

    /// <summary>
    /// Explicitly zeroes the loaded numeric fields and sets the four id strings to empty.
    /// hit_attribute_type and invalid_hit_on_dodge keep their language defaults of 0 and false.
    /// </summary>
    public AttackCollisionElement()
    {
        hit_area_no = 0;
        display_effect_id = string.Empty;
        display_effect_start_time = 0;
        display_effect_exist_time = 0;
        display_sound_id = string.Empty;
        display_sound_start_time = 0;
        judgement_start_time = 0;
        judgement_exist_time = 0;
        shape_type = 0;
        shape_radius = 0;
        shape_vertical_angle = 0;
        shape_horizontal_angle = 0;
        shape_length = 0;
        shape_center_angle = 0;
        hit_target = 0;
        occur_type = 0;
        hit_target_vanish = 0;
        multistage_damage_count = 0;
        multistage_damage_interval = 0;
        periphery_damage_coefficient = 0;
        damage_special_type = 0;
        damage_element = 0;
        damage_player_coefficient = 0;
        damage_monster_coefficient = 0;
        damage_effect_id = string.Empty;
        damage_effect_start_time = 0;
        damage_effect_exist_time = 0;
        damage_sound_id = string.Empty;
        damage_sound_start_time = 0;
        dead_end_effect = false;
    }

    /// <summary>
    /// Packs the shape's vertical angle into x and its horizontal angle into y, with z at 0; for
    /// example vertical 30 and horizontal 45 give (30, 45, 0). The values written to angle.x and
    /// angle.y while the arguments are built are overwritten by the new vector, which carries the
    /// same values.
    /// </summary>
    public Vector3 getAngle()
    {
        Vector3 angle = new Vector3();
        angle = new Vector3(
            angle.x = this.shape_vertical_angle,
            angle.y = this.shape_horizontal_angle,
            0.0f);
        return angle;
    }
}

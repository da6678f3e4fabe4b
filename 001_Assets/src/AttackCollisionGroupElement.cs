/*
 * Holds one attack-collision entry as byte-coded settings plus numeric values, and turns them into
 * vectors for placing and aiming the hit area. The byte constants are the only codes the switches
 * recognise. getPosition builds a spawn offset either straight from the x, y and z values or from
 * angles and a distance. getAngle yields an aim only for the specified-direction type.
 * IsSpecifiedDirectionByUser flags the camera-direction type.
 */
using UnityEngine;

/*
 * AttackCollisionGroup.xls で定義されたものがもつデータ
 */
public class AttackCollisionGroupElement
{
    public const byte BASE_POSITION_OWN = 1;        // 基準位置指定：自分
    public const byte BASE_POSITION_TARGET = 2;     // 基準位置指定：ターゲット
    public const byte BASE_POSITION_OWN_CREATEPOS = 3;      // 基準位置指定：生成時の自位置
    public const byte BASE_POSITION_TARGET_CREATEPOS = 4;   // 基準位置指定：生成時のターゲット位置
    public const byte BASE_POSITION_FIELD = 5;      // 基準位置指定：フィールド
    public const byte POSITION_TYPE_COORDINATES = 1;    // 出現位置タイプ指定：座標指定
    public const byte POSITION_TYPE_VECTOR_LENGTH = 2;  // 出現位置タイプ指定：ベクトル・距離指定
    public const byte DIRECTION_TYPE_NONE = 0;        // 発射方向タイプ指定：指定なし
    public const byte DIRECTION_TYPE_SPECIFIED = 1;   // 発射方向タイプ指定：方向指定
    public const byte DIRECTION_TYPE_TARGET = 2;      // 発射方向タイプ指定：基準位置へ
    public const byte DIRECTION_TYPE_CAMERA = 3;      // 発射方向タイプ指定：カメラの向き
    public const byte MOVEMENT_TYPE_STOP = 1;           // 移動タイプ指定：静止
    public const byte MOVEMENT_TYPE_STRAIGHT = 2;       // 移動タイプ指定：直進
    public const byte MOVEMENT_TYPE_TARGET_HOMING = 3;  // 移動タイプ指定：基準位置追尾
    public const byte MOVEMENT_TYPE_OWN_HOMING = 4;     // 移動タイプ指定：自己位置追尾
    public const byte MOVEMENT_TYPE_BONE_HOMING = 5;    // 移動タイプ指定：ボーン追尾
    public const byte HIT_STOP_ON = 1;             // ヒットストップ許可フラグ：許可

    public int hit_group_no;                //  攻撃判定グループＩＤ
    public int hit_area_no;                 //  攻撃判定ＩＤ
    public float hit_start_time;             // 判定開始時間
    public byte base_position;           // 基準位置指定
    public byte position_type;           // 出現位置タイプ指定
    public float position_x;                 // 位置ｘ
    public float position_y;                 // 位置ｙ
    public float position_z;                 // 位置ｚ
    public byte direction_type;          // 発射方向タイプ指定
    public float direction_vertical;         // 発射方向垂直
    public float direction_horizontal;       // 発射方向水平
    public byte move_type;               // 移動タイプ指定
    public string move_type_opt;                 // 移動タイプ指定オプション：ボーン追尾用（使用未定のためここではデータ作らず、使用の際にデータを作成する）
    public float move_speed;                 // 移動速度
    public byte hit_stop_enable;         ///< ヒットストップ許可フラグ

    /// <summary>
    /// Every coded field starts at zero, so position_type matches no case and getPosition returns
    /// Vector3.zero until the data is filled in. move_type_opt and hit_stop_enable are not assigned
    /// here, so they keep the language defaults of null and 0.
    /// </summary>
    public AttackCollisionGroupElement()
    {
        hit_group_no = 0;
        hit_area_no = 0;
        hit_start_time = 0;
        base_position = 0;
        position_type = 0;
        position_x = 0;
        position_y = 0;
        position_z = 0;
        direction_type = DIRECTION_TYPE_NONE;
        direction_vertical = 0;
        direction_horizontal = 0;
        move_type = 0;
        move_speed = 0;
    }

    /// <summary>
    /// Unknown position types, including the default 0, fall through and return the zero vector.
    /// For example, type 1 with x, y, z of 1, 2 and 3 returns (1, 2, 3).
    /// </summary>
    public Vector3 getPosition()
    {
        float theta;
        float phi;
        Vector3 pos = Vector3.zero;
        switch (this.position_type)
        {
        case POSITION_TYPE_COORDINATES:
            // 位置指定は「座標指定」
            pos.x += this.position_x;
            pos.y += this.position_y;
            pos.z += this.position_z;
            break;
        case POSITION_TYPE_VECTOR_LENGTH:
            // 位置指定は「ベクトル・距離指定」
            theta = this.position_y * Mathf.Deg2Rad;
            phi = this.position_x * Mathf.Deg2Rad;
            pos = AttackTest.polarCoord2cartesianCoord(this.position_z, theta, phi);
            break;
        default:
            break;
        }
        return pos;
    }

    /// <summary>
    /// z is always 0. For example, the specified type with vertical 10 and horizontal 45 returns
    /// (10, 45, 0). The none, target and camera types all return the zero vector.
    /// </summary>
    public Vector3 getAngle()
    {
        Vector3 angle = Vector3.zero;
        switch (this.direction_type)
        {
        case DIRECTION_TYPE_SPECIFIED:
            // 向き指定方向は「向き指定」
            angle.x += this.direction_vertical;
            angle.y += this.direction_horizontal;
            break;
        case DIRECTION_TYPE_TARGET:
            // 向き指定方向は「ターゲット向き」
            // モーションで動かすにはまだ角度の取得時に計算できないので無視
            break;
        default:
            break;
        }
        return angle;
    }

    /// <summary>
    /// True only for the camera type, for which getAngle returns zero.
    /// </summary>
    public bool IsSpecifiedDirectionByUser
    {
        get
        {
            return (direction_type == DIRECTION_TYPE_CAMERA);
        }
    }
}

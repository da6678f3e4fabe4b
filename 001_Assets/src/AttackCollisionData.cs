/*
 * AttackCollision.xls で定義されたものがもつデータ
 */
public class AttackCollisionData : Avabel.DataDicAbstract<int, AttackCollisionElement>
{
    public AttackCollisionData() { }

    /// <summary>
    /// Hands the base class a key reader, an element reader and a key selector, so rows can be
    /// stored and later found by hit_area_no.
    /// </summary>
    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    private int KeyGet(AttackCollisionElement element)
    {
        return element.hit_area_no;
    }

    private int ReadKey(Avabel.BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    /// <summary>
    /// Reads one attack collision row. The order of reads and skips has to match the stored row
    /// byte for byte: each skip only advances the reader, and any mismatch shifts every later
    /// field.
    /// </summary>
    private AttackCollisionElement ReadElement(Avabel.BinaryStreamReader reader)
    {
        AttackCollisionElement element = new AttackCollisionElement();
        element.hit_area_no = reader.ReadInt();
        element.display_effect_id = reader.ReadShortString();
        element.display_effect_start_time = reader.ReadFloat();
        element.display_effect_exist_time = reader.ReadFloat();
        element.display_sound_id = reader.ReadShortString();
        element.display_sound_start_time = reader.ReadFloat();
        element.judgement_start_time = reader.ReadFloat();
        element.judgement_exist_time = reader.ReadFloat();
        element.shape_type = reader.ReadByte();
        element.shape_radius = reader.ReadFloat();
        element.shape_vertical_angle = reader.ReadFloat();
        element.shape_horizontal_angle = reader.ReadFloat();
        element.shape_length = reader.ReadFloat();
        element.shape_center_angle = reader.ReadFloat();
        element.hit_target = reader.ReadByte();
        element.occur_type = reader.ReadByte();
        element.hit_target_vanish = reader.ReadByte();
        element.multistage_damage_count = reader.ReadByte();
        element.multistage_damage_interval = reader.ReadFloat();
        element.periphery_damage_coefficient = reader.ReadFloat();
        reader.Skip(1); // ダメージタイプ種別
        element.damage_special_type = reader.ReadByte();
        element.hit_attribute_type = reader.ReadByte();
        // The byte is cast to sbyte so element codes keep the signed type used by the
        // DAMAGE_ELEMENT constants.
        element.damage_element = (sbyte)reader.ReadByte();
        reader.Skip(2); // ダメージ効率タイプ種別
        reader.Skip(4);  //  ダメージ基礎値
        element.damage_player_coefficient = reader.ReadFloat();
        element.damage_monster_coefficient = reader.ReadFloat();
        reader.Skip(4); // ダメージ属性一致率
        element.damage_effect_id = reader.ReadShortString();
        element.damage_effect_start_time = reader.ReadFloat();
        element.damage_effect_exist_time = reader.ReadFloat();
        element.damage_sound_id = reader.ReadShortString();
        element.damage_sound_start_time = reader.ReadFloat();
        reader.SkipShortString();   // 表示無効タグ
        reader.SkipShortString();   // 被弾側で鳴らす音ID
        reader.SkipShortString();   // 被弾側で表示する演出ＩＤ
        element.invalid_hit_on_dodge = reader.ReadBool();   // 回避可能フラグ
        string dead_end_effect_id = reader.ReadShortString();
        // Only the presence of an end effect id is kept: any non-empty id sets the flag, and a
        // null or empty one clears it.
        element.dead_end_effect = !string.IsNullOrEmpty(dead_end_effect_id);
        // When version is 3 or higher, the target is stored again as a 16-bit value after the
        // other fields and replaces the byte read earlier, so hit_target can then exceed 255.
        if (version >= 3)
            element.hit_target = reader.ReadShort();

        return element;
    }

    // 互換性のため
    public AttackCollisionElement find(int hit_area_no)
    {
        // Delegates to the base lookup by hit_area_no, the same key that KeyGet returns.
        return FindInternal(hit_area_no);
    }
}

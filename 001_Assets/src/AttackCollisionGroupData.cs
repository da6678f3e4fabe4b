/*
 * Loads attack collision group rows and stores them under hit_group_no. Each row places one attack
 * area (hit_area_no) with a start time, position, direction and movement. Unlike the single-row
 * lookup in AttackCollisionData, find returns every row that shares the group number, converted to
 * a new array from the base lookup result.
 */
using Avabel;

/*
 * AttackCollisionGroup.xls で定義されたものがもつデータ
 */
public class AttackCollisionGroupData : DataListAbstract<int, AttackCollisionGroupElement>
{
	public AttackCollisionGroupData() : base() { }

	public override bool Create(byte[] bytes)
	{
        return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

    private int KeyGet(AttackCollisionGroupElement element)
    {
        return element.hit_group_no;
    }

	private int ReadKey(Avabel.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	/// <summary>
	/// The field reads must follow the stored row order; move_type_opt is the only string in the
	/// row and is read last.
	/// </summary>
	private AttackCollisionGroupElement ReadElement(Avabel.BinaryStreamReader reader)
	{
        AttackCollisionGroupElement element = new AttackCollisionGroupElement();
        element.hit_group_no = reader.ReadInt();
        element.hit_area_no = reader.ReadInt();
        element.hit_start_time = reader.ReadFloat();
        element.base_position = reader.ReadByte();
        element.position_type = reader.ReadByte();
        element.position_x = reader.ReadFloat();
        element.position_y = reader.ReadFloat();
        element.position_z = reader.ReadFloat();
        element.direction_type = reader.ReadByte();
        element.direction_vertical = reader.ReadFloat();
        element.direction_horizontal = reader.ReadFloat();
        element.move_type = reader.ReadByte();
        element.move_speed = reader.ReadFloat();
        element.hit_stop_enable = reader.ReadByte();
		element.move_type_opt = reader.ReadShortString();

		return element;
	}

    // 互換性のため
	public AttackCollisionGroupElement[] find(int hit_group_no)
	{
		return FindInternal(hit_group_no).ToArray();
	}
}

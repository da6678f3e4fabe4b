/// <summary>
/// Holds one room type's name, description, field ids and costs. The seven-argument constructor
/// leaves room_size_id at 0, and room_size_element looks that id up in the global room size table
/// on every access.
/// </summary>
public class MyRoomTypeElement
{
	public int myroom_type_id;

	public string type_name;

	public string description;

	public int field_id;

	public int edit_field_id;

	public int cost_level;

	public int cost_money;

	public int room_size_id;

	public MyRoomTypeElement()
	{
	}

	public MyRoomTypeElement(int myroom_type_id, string type_name, string description, int field_id, int edit_field_id, int cost_level, int cost_money)
	{
		this.myroom_type_id = myroom_type_id;
		this.type_name = type_name;
		this.description = description;
		this.field_id = field_id;
		this.edit_field_id = edit_field_id;
		this.cost_level = cost_level;
		this.cost_money = cost_money;
	}

	public MyRoomSizeElement room_size_element => GlobalResources.instance.myRoomSizeData.Find(room_size_id);
}

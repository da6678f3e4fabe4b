/// <summary>
/// Asks for a character's collect-book permission; the constructor parameter spelled
/// targer_character_id is stored in target_character_id and sent as one int.
/// </summary>
public class CollectBookPermissionGetRequest : RequestPacket
{
	private int target_character_id;

	public CollectBookPermissionGetRequest(int targer_character_id)
	{
		target_character_id = targer_character_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_character_id);
	}
}

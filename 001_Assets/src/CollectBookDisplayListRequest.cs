/// <summary>
/// Requests one page of a character's collect-book list under PACKET_TYPE_COLLECTBOOK_LIST_BYTE.
/// The body is target_character_id and list_start as ints, then limit as a single byte, so one page
/// can ask for at most 255 entries.
/// </summary>
public class CollectBookDisplayListRequest : RequestPacket
{
	private int target_character_id;

	private int list_start;

	private byte limit;

	public CollectBookDisplayListRequest(int target_character_id, int list_start, byte limit)
	{
		this.target_character_id = target_character_id;
		this.list_start = list_start;
		this.limit = limit;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_LIST_BYTE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(target_character_id);
		request.WriteInt(list_start);
		request.WriteByte(limit);
	}
}

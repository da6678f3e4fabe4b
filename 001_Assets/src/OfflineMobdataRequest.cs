/// <summary>
/// Requests mob data for an offline run: charactor_no and evolution_id go as ints, then roomMode
/// and floor_count are each narrowed to one byte. The narrowing keeps only the low eight bits, so a
/// floor_count of 256 goes out as 0.
/// </summary>
public class OfflineMobdataRequest : RequestPacket
{
	private int charactor_no;

	private int evolution_id;

	private PvpRoomMode roomMode;

	private int floor_count;

	public OfflineMobdataRequest(int charactor_no, PvpRoomMode roomMode, int evolution_id, int floor_count)
	{
		this.charactor_no = charactor_no;
		this.evolution_id = evolution_id;
		this.roomMode = roomMode;
		this.floor_count = floor_count;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFLINE_MOBDATA;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(charactor_no);
		request.WriteInt(evolution_id);
		request.WriteByte((byte)roomMode);
		request.WriteByte((byte)floor_count);
	}
}

/// <summary>
/// Starts an offline run: evolution_id goes as an int, followed by three single bytes, party_count,
/// roomMode and floor_count, in that order, although the constructor takes roomMode first. Each
/// byte cast keeps only the low eight bits of its value.
/// </summary>
public class OfflineStartRequest : RequestPacket
{
	private int evolution_id;

	private int party_count;

	private PvpRoomMode roomMode;

	private int floor_count;

	public OfflineStartRequest(PvpRoomMode roomMode, int evolution_id, int party_count, int floor_count)
	{
		this.evolution_id = evolution_id;
		this.party_count = party_count;
		this.roomMode = roomMode;
		this.floor_count = floor_count;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFLINE_START;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(evolution_id);
		request.WriteByte((byte)party_count);
		request.WriteByte((byte)roomMode);
		request.WriteByte((byte)floor_count);
	}
}

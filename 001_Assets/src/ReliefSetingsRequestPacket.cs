
/// <summary>
/// Sends relief settings for a room: its 64-bit room uid followed by the relief flag as a bool.
/// </summary>
public class ReliefSetingsRequestPacket : RequestPacket
{
	private long room_uid;

	private bool relief;

	public PacketType packetType => PacketType.PACKET_TYPE_RELIEF_SETTING;

	public ReliefSetingsRequestPacket(long room_uid, bool relief)
	{
		this.room_uid = room_uid;
		this.relief = relief;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(room_uid);
		request.WriteBool(relief);
	}
}


/// <summary>
/// Sends a relief map move: cross field, base field and port numbers as ints, then the room uid as
/// a 64-bit value, in that order.
/// </summary>
public class ReliefMoveMapRequestPacket : RequestPacket
{
	private int crossFieldNo;

	private int baseFieldNo;

	private int portNo;

	private long room_uid;

	public PacketType packetType => PacketType.PACKET_TYPE_REFIEF_MOVE_MAP;

	public ReliefMoveMapRequestPacket(int _crossFieldNo, int _baseFieldNo, int _portNo, long _room_uid)
	{
		crossFieldNo = _crossFieldNo;
		baseFieldNo = _baseFieldNo;
		portNo = _portNo;
		room_uid = _room_uid;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(crossFieldNo);
		request.WriteInt(baseFieldNo);
		request.WriteInt(portNo);
		request.WriteLongLong(room_uid);
	}
}

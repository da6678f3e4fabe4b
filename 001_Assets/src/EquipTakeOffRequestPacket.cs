/// <summary>
/// Requests removing equipment; the whole body is the one 64-bit value given to the constructor.
/// </summary>
public class EquipTakeOffRequestPacket : RequestPacket
{
	public long outTakeoffParts;

#region- inherited from RequestPacket -
	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIPTAKEOFF; } }

	// コンストラクタ
	public EquipTakeOffRequestPacket(long takeoffparts)
	{
		outTakeoffParts = takeoffparts;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outTakeoffParts);
	}
	#endregion
}

/// <summary>
/// Sends PACKET_TYPE_CHALLENG_CLEARINFO with an empty body, so only the packet type identifies it.
/// </summary>
public class ChallengeDungeonClearListRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHALLENG_CLEARINFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}


/// <summary>
/// Extra login bonus request whose body is empty; the packet type alone identifies it.
/// </summary>
public class ExtraLoginBonusRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EXTRA_LOGIN_BONUS_GET;
		}
	}

	public ExtraLoginBonusRequestPacket()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/// <summary>
/// Sends PACKET_TYPE_FACEBOOK_GAIN_CHECK with an empty body; it carries no fields at all.
/// </summary>
public class FacebookGainCheckRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_FACEBOOK_GAIN_CHECK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

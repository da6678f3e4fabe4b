/// <summary>
/// Sends PACKET_TYPE_FACEBOOK_GAIN with an empty body; it carries no fields at all.
/// </summary>
public class FacebookGainRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_FACEBOOK_GAIN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}


/// <summary>
/// Team detail request with no body bytes, identified only by its packet type.
/// </summary>
public class NicoTeamGetTeamDetailRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_NICOTEAM_GET_DETAIL;
		}
	}

	public NicoTeamGetTeamDetailRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}


/// <summary>
/// Team score request with an empty body; its packet type identifies it.
/// </summary>
public class NicoTeamGetTeamScoreRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE;
		}
	}

	public NicoTeamGetTeamScoreRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

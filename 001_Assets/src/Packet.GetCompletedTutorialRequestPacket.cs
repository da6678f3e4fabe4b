/// <summary>
/// Builds the PACKET_TYPE_GET_COMPLETED_TUTORIAL_TIME request, which carries no body bytes.
/// </summary>
public class GetCompletedTutorialRequestPacket : RequestPacket
{
	public GetCompletedTutorialRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GET_COMPLETED_TUTORIAL_TIME;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

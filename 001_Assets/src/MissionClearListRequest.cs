/// <summary>
/// Requests the list of cleared missions; nothing is written into the body.
/// </summary>
public class MissionClearListRequest : RequestPacket
{
	public MissionClearListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MISSION_CLEAR_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

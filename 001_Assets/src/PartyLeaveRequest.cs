/// <summary>
/// Leaves the current party; the body is empty and only the type is sent.
/// </summary>
public class PartyLeaveRequest : RequestPacket
{
	public PartyLeaveRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_LEAVE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

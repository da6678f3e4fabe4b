/// <summary>
/// Requests party organization: a PARTY_ORGANIZE packet that writes nothing to its body.
/// </summary>
public class PartyOrganizeRequest : RequestPacket
{
	public PartyOrganizeRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_ORGANIZE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

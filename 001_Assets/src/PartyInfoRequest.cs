/// <summary>
/// Requests party information; the body is the single request_login flag written as a bool.
/// </summary>
public class PartyInfoRequest : RequestPacket
{
	public PartyInfoRequest(bool request_login)
	{
		this.request_login = request_login;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(this.request_login);
	}

	private bool request_login;
}

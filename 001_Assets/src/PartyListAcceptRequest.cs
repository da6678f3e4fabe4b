/// <summary>
/// Lists parties open for joining, either in general or around a given position.
/// </summary>
public class PartyListAcceptRequest : RequestPacket
{
	public PartyListAcceptRequest()
	{
		this.areapartyflg = false;
	}

	public PartyListAcceptRequest(bool areapartyflg, double latitude, double longitude)
	{
		this.areapartyflg = areapartyflg;
		this.latitude = latitude;
		this.longitude = longitude;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_LIST_ACCEPT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A leading true is written on every call; the flag and coordinates follow only for an
		// area search, so the default body is that one bool.
		request.WriteBool(true);
		if (this.areapartyflg)
		{
			request.WriteBool(this.areapartyflg);
			request.WriteDouble(this.latitude);
			request.WriteDouble(this.longitude);
		}
	}

	private bool areapartyflg;

	private double latitude;

	private double longitude;
}

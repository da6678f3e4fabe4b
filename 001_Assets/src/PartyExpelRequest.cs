/*
 * Expels one member from the party; the body is that member's playerNo as an int.
 */
using Newtonsoft.Json;

public class PartyExpelRequest : RequestPacket
{
	public PartyExpelRequest(int playerNo)
	{
		this.playerNo = playerNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_EXPEL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.playerNo);
	}

	private int playerNo;
}

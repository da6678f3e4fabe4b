/*
 * Takes a seat in a party, with a password and optionally a leader character.
 */
using Newtonsoft.Json;

public class PartyTakeupRequest : RequestPacket
{
	public PartyTakeupRequest(SeatNo seatNo, string password)
	{
		this.seatNo = seatNo;
		this.password = password;
		this.leader_char_no = 0;
		this.party_type = 0;
	}

	public PartyTakeupRequest(SeatNo seatNo, string password, int leader_char_no)
	{
		this.seatNo = seatNo;
		this.password = password;
		this.leader_char_no = leader_char_no;
		// party_type is 1 when a leader is given; the shorter constructor sets type 0 and leader
		// 0.
		this.party_type = 1;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_TAKEUP;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The seat number is split across two ExtensionsApis calls that bracket the other fields,
		// so this order must be kept.
		ExtensionsApis.WriteSeatNoLo(request, this.seatNo);
		request.WriteStdString(this.password, false);
		request.WriteInt(this.party_type);
		request.WriteInt(this.leader_char_no);
		ExtensionsApis.WriteSeatNoHi(request, this.seatNo);
	}

	private SeatNo seatNo;

	private string password;

	private int leader_char_no;

	private int party_type;
}

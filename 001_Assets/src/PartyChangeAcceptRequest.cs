/*
 * Updates a party's recruiting settings: the enable flag, the member amount and the level range as
 * single bytes, then the comment and password strings.
 */
using Newtonsoft.Json;

public class PartyChangeAcceptRequest : RequestPacket
{
	public PartyChangeAcceptRequest(bool enable, int amount, int minLv, int maxLv, string comment, string password, int minInspection, int maxInspection)
	{
		this.enable = enable;
		this.amount = amount;
		this.minLv = minLv;
		this.maxLv = maxLv;
		this.comment = comment;
		this.password = password;
		this.minInspection = minInspection;
		this.maxInspection = maxInspection;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PARTY_CHANGE_ACCEPT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(this.enable);
		// amount, minLv and maxLv are cast to bytes, so a level of 300 would be sent as 44.
		request.WriteByte((byte)this.amount);
		request.WriteByte((byte)this.minLv);
		request.WriteByte((byte)this.maxLv);
		request.WriteStdString(this.comment, false);
		request.WriteStdString(this.password, false);
	}

	private bool enable;

	private int amount;

	private int minLv;

	private int maxLv;

	private int minInspection;

	private int maxInspection;

	private string comment;

	private string password;
}

/*
 * Takes the attached item out of one mail: group as a byte, mail id as 64 bits, the amount, and
 * the to_garage flag.
 */
using Newtonsoft.Json;

public class MailGainItemRequest : RequestPacket
{
	public MailGainItemRequest(MailGroup group, long id, int amount, bool to_garage)
	{
		this.group = group;
		this.id = id;
		this.amount = amount;
		this.to_garage = to_garage;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAIL_GAIN_ITEM;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.group);
		request.WriteLongLong(this.id);
		// The amount is cast to a short; 40000 would be sent as -25536.
		request.WriteShort((short)this.amount);
		request.WriteBool(this.to_garage);
	}

	private MailGroup group;

	private long id;

	private int amount;

	private bool to_garage;
}

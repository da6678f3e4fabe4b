/*
 * Builds a mail-load request packet for one mail group.
 */
using Newtonsoft.Json;

public class MailLoadRequest : RequestPacket
{
	public MailLoadRequest(MailGroup group)
	{
		this.group = group;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAIL_LOAD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The whole body is the group's value cast to a single byte.
		request.WriteByte((byte)this.group);
	}

	private MailGroup group;
}

/*
 * Deletes one mail: the body is the mail group as a byte followed by the mail id as a 64-bit
 * value.
 */
using Newtonsoft.Json;

public class MailDeleteRequest : RequestPacket
{
	public MailDeleteRequest(MailGroup group, long id)
	{
		this.group = group;
		this.id = id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAIL_DELETE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.group);
		request.WriteLongLong(this.id);
	}

	private MailGroup group;

	private long id;
}

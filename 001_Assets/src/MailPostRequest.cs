/*
 * Posts a mail to target tgt_no, optionally carrying an item: the body is the group byte, tgt_no,
 * title, message, item uid and item count, in that fixed order.
 */
using Newtonsoft.Json;

public class MailPostRequest : RequestPacket
{
	public MailPostRequest(MailGroup group, int tgt_no, string title, string message, long item_uid, int item_count)
	{
		this.group = group;
		this.tgt_no = tgt_no;
		this.title = title;
		this.message = message;
		this.item_uid = item_uid;
		this.item_count = item_count;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAIL_POST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.group);
		request.WriteInt(this.tgt_no);
		request.WriteStdString(this.title, false);
		request.WriteStdString(this.message, true);
		request.WriteLongLong(this.item_uid);
		// item_count is cast to a short, so counts must stay within 16 bits.
		request.WriteShort((short)this.item_count);
	}

	private MailGroup group;

	private int tgt_no;

	private string title;

	private string message;

	private long item_uid;

	private int item_count;
}

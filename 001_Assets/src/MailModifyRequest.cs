/*
 * Sets flags on one mail identified by group and id; each of the two flags is nullable and written
 * as one byte.
 */
using Newtonsoft.Json;

public class MailModifyRequest : RequestPacket
{
	public MailModifyRequest(MailGroup group, long id, bool? protected_flg, bool? already_flg)
	{
		this.group = group;
		this.id = id;
		this.protected_flg = protected_flg;
		this.already_flg = already_flg;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAIL_MODIFY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.group);
		request.WriteLongLong(this.id);
		// Each flag maps to a byte: true is 1, false is 0, and null is -1 cast to a byte, which is
		// 255 in unchecked arithmetic.
		request.WriteByte((byte)((this.protected_flg == null) ? -1 : ((this.protected_flg != true) ? 0 : 1)));
		request.WriteByte((byte)((this.already_flg == null) ? -1 : ((this.already_flg != true) ? 0 : 1)));
	}

	private MailGroup group;

	private long id;

	private bool? protected_flg;

	private bool? already_flg;
}

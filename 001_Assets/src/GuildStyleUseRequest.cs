/*
 * Applies a guild style for a number of days; the body is style_no then day, both written as ints.
 */
using Newtonsoft.Json;

public class GuildStyleUseRequest : RequestPacket
{
	public GuildStyleUseRequest(int _style_no, int _day)
	{
		this.style_no = _style_no;
		this.day = _day;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_STYLE_USE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.style_no);
		request.WriteInt(this.day);
	}

	private int style_no;

	private int day;
}

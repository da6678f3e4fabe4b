/// <summary>
/// Sends PACKET_TYPE_GUILD_SET_SUB_LEADER with two ints in a fixed order: char_no first, then flg,
/// both exactly as passed to the constructor.
/// </summary>
public class GuildSetSubLeaderRequest : RequestPacket
{
	private int char_no;

	private int flg;

	public GuildSetSubLeaderRequest(int char_no, int flg)
	{
		this.char_no = char_no;
		this.flg = flg;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_SET_SUB_LEADER;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(char_no);
		request.WriteInt(flg);
	}
}

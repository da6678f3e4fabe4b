/// <summary>
/// Pages through guild messages: the body is the starting offset and the row count, both ints.
/// </summary>
public class GuildMessageListRequest : RequestPacket
{
	/// <summary>
	/// Without arguments it asks for the first 100 rows from offset 0.
	/// </summary>
	public GuildMessageListRequest()
	{
		this.limit_start = 0;
		this.row_count = 100;
	}

	public GuildMessageListRequest(int limit_start, int row_count)
	{
		this.limit_start = limit_start;
		this.row_count = row_count;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.limit_start);
		request.WriteInt(this.row_count);
	}

	private int limit_start;

	private int row_count;
}

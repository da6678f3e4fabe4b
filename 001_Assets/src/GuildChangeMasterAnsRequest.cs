/// <summary>
/// Answers a guild master change under PACKET_TYPE_GUILD_CHENGE_MASTER_ANS; the body is just the
/// ans value written as an int.
/// </summary>
public class GuildChangeMasterAnsRequest : RequestPacket
{
	private int ans;

	public GuildChangeMasterAnsRequest(int ans)
	{
		this.ans = ans;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ANS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(ans);
	}
}

/// <summary>
/// Asks for a guild master change under PACKET_TYPE_GUILD_CHENGE_MASTER_ASK, naming the character
/// by char_no, which is sent as one int.
/// </summary>
public class GuildChangeMasterAskRequest : RequestPacket
{
	private int char_no;

	public GuildChangeMasterAskRequest(int char_no)
	{
		this.char_no = char_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ASK;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(char_no);
	}
}

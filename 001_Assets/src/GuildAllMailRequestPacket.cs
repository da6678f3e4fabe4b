
/// <summary>
/// Sends guild-wide mail as title then message; the title uses lengthUseTwoBytes: false and the
/// message uses WriteStdString's default length form.
/// </summary>
public class GuildAllMailRequestPacket : RequestPacket
{
	private string title;

	private string message;

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ALL_MAIL;

	public GuildAllMailRequestPacket(string inTitle, string inMessage)
	{
		title = inTitle;
		message = inMessage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(title, lengthUseTwoBytes: false);
		request.WriteStdString(message);
	}
}

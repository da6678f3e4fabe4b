/// <summary>
/// Posts one message to the guild board; the body is that message written as a single string.
/// </summary>
public class GuildMessagePostRequest : RequestPacket
{
	public GuildMessagePostRequest(string message)
	{
		this.message = message;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_MESSAGE_POST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.message, true);
	}

	private string message;
}

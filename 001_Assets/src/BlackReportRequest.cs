/// <summary>
/// Reports a character with a comment and an optional chat excerpt; the body is the character
/// number followed by both strings.
/// </summary>
public class BlackReportRequest : RequestPacket
{
	public BlackReportRequest(int target_character_no, string comment, string chat_text)
	{
		this.target_character_no = target_character_no;
		this.comment = comment;
		this.chat_text = chat_text;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_BLACKREPORT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.target_character_no);
		request.WriteStdString(this.comment, true);
		// A null chat_text is sent as an empty string; comment gets no such substitution.
		request.WriteStdString((this.chat_text == null) ? string.Empty : this.chat_text, true);
	}

	private int target_character_no;

	private string comment;

	private string chat_text;
}

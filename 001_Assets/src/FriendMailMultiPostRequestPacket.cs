
/// <summary>
/// Sends one mail to several characters: a byte recipient count, each recipient's int character
/// number, then the title and the message.
/// </summary>
public class FriendMailMultiPostRequestPacket : RequestPacket
{
	private int[] send_to_character;

	private string title;

	private string message;

	public PacketType packetType => PacketType.PACKET_TYPE_FRIEND_MAIL_MULTI_POST;

	public FriendMailMultiPostRequestPacket(int[] send_list, string inTitle, string inMessage)
	{
		send_to_character = send_list;
		title = inTitle;
		message = inMessage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)send_to_character.Length);
		for (int i = 0; i < send_to_character.Length; i++)
		{
			request.WriteInt(send_to_character[i]);
		}
		request.WriteStdString(title, lengthUseTwoBytes: false);
		// The message uses WriteStdString's default length form, unlike the title, which passes
		// lengthUseTwoBytes: false.
		request.WriteStdString(message);
	}
}

/*
 * Sends an authentication cookie string, preceded by an int byte length that the constructor
 * computes once.
 */
using System.Text;

public class AuthenticationCookieRequest : RequestPacket
{
	private string cookie;

	private int stringLength;

	public PacketType packetType => PacketType.PACKET_TYPE_XIGNCODE_AUTHENTICATION_START;

	public AuthenticationCookieRequest(string cookie)
	{
		this.cookie = cookie;
		// Code page 65001 is UTF-8, so stringLength counts encoded bytes rather than characters;
		// multibyte characters make it larger than cookie.Length.
		Encoding encoding = Encoding.GetEncoding(65001);
		stringLength = encoding.GetByteCount(this.cookie);
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(stringLength);
		request.WriteStdString(cookie, lengthUseTwoBytes: false);
	}
}

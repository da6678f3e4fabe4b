/*
 * Asks to delete a character; the body carries only playerNo as a 32-bit int.
 */
using Newtonsoft.Json;

public class CharaDelRequest : RequestPacket
{
	public CharaDelRequest(int playerNo)
	{
		this.playerNo = playerNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRDEL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.playerNo);
	}

	private int playerNo;
}

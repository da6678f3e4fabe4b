/*
 * Asks to switch to another character; the body is just the chosen playerNo written as a 32-bit
 * int.
 */
using Newtonsoft.Json;

public class CharaChangeRequest : RequestPacket
{
	public CharaChangeRequest(int playerNo)
	{
		this.playerNo = playerNo;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHRCHANGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.playerNo);
	}

	private int playerNo;
}

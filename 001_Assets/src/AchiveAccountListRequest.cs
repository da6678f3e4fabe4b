/*
 * Requests the account achievement list; WriteRequestBody writes nothing, so only the packet type
 * identifies it.
 */
using Newtonsoft.Json;

public class AchiveAccountListRequest : RequestPacket
{
	public AchiveAccountListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_LIST_ACCOUNT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/*
 * Requests the guild garage list; the body is a single int 0.
 */
using UnityEngine;

public class GuildGarageListRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_GARAGE_LIST_KBN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(0);
	}
}

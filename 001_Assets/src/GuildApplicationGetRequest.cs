/*
 * Requests a guild application record by character number.
 */
using UnityEngine;

public class GuildApplicationGetRequest : RequestPacket
{
	private int? charactor_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN;
		}
	}

	public GuildApplicationGetRequest(int? charactor_no)
	{
		this.charactor_no = charactor_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null character number is sent as 0.
		request.WriteInt((!charactor_no.HasValue) ? 0 : charactor_no.Value);
	}
}

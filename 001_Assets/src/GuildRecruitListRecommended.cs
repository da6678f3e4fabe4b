/*
 * Requests the recommended guild recruitment list; the body is empty.
 */
using UnityEngine;

public class GuildRecruitListRecommended : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

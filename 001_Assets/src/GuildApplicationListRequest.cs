/*
 * Requests the application list for a guild.
 */
using UnityEngine;

public class GuildApplicationListRequest : RequestPacket
{
	private int? guild_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_LIST_KBN;
		}
	}

	public GuildApplicationListRequest(int? guild_no)
	{
		this.guild_no = guild_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null guild number is written as 0, so the body always holds exactly one int.
		request.WriteInt((!guild_no.HasValue) ? 0 : guild_no.Value);
	}
}

/*
 * Sends a refusal of one character's guild application, with the guild number first and then the
 * character number.
 */
using UnityEngine;

public class GuildApplicationRefuseRequest : RequestPacket
{
	private int? guild_no;

	private int charactor_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_REFUSE_KBN;
		}
	}

	public GuildApplicationRefuseRequest(int? guild_no, int charactor_no)
	{
		this.guild_no = guild_no;
		this.charactor_no = charactor_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A null guild number becomes 0 before it is written.
		request.WriteInt((!guild_no.HasValue) ? 0 : guild_no.Value);
		request.WriteInt(charactor_no);
	}
}

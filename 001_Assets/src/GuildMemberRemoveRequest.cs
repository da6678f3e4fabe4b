/*
 * Sends a guild member removal with a guild number, a character number and a comment string.
 */
using UnityEngine;

public class GuildMemberRemoveRequest : RequestPacket
{
	private int? guild_no;

	private int charactor_no;

	private string comment;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_MEMBER_DEL_KBN;
		}
	}

	public GuildMemberRemoveRequest(int? guild_no, int charactor_no, string comment)
	{
		this.guild_no = guild_no;
		this.charactor_no = charactor_no;
		this.comment = comment;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt((!guild_no.HasValue) ? 0 : guild_no.Value);
		request.WriteInt(charactor_no);
		// A null comment is sent as an empty string, so the string field is always present.
		request.WriteStdString(comment ?? string.Empty, true);
	}
}

/// <summary>
/// Requests the guild skill list; WriteRequestBody adds nothing after the packet type.
/// </summary>
public class GuildSkillListRequest : RequestPacket
{
	public GuildSkillListRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_SKILL_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

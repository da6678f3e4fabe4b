/// <summary>
/// Uses one guild skill; the body holds only skill_no as a 32-bit int.
/// </summary>
public class GuildSkillUseRequest : RequestPacket
{
	public GuildSkillUseRequest(int skill_no)
	{
		this.skill_no = skill_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_SKILL_USE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.skill_no);
	}

	private int skill_no;
}

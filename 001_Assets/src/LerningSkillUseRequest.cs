/// <summary>
/// Turns use of a learned skill on or off under PACKET_SKILL_USE: skillitem_no is written as an
/// int, followed by the enable bool.
/// </summary>
public class LerningSkillUseRequest : RequestPacket
{
	private int skillitem_no;

	private bool enable;

	public LerningSkillUseRequest(int skillitem_no, bool enable)
	{
		this.skillitem_no = skillitem_no;
		this.enable = enable;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_SKILL_USE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(skillitem_no);
		request.WriteBool(enable);
	}
}

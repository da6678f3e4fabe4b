/*
 * Requests learning a skill from a skill item number; the body is that single int.
 */
using UnityEngine;

public class LerningSkillLernRequest : RequestPacket
{
	private int skillitem_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN;
		}
	}

	public LerningSkillLernRequest(int skillitem_no)
	{
		this.skillitem_no = skillitem_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(skillitem_no);
	}
}

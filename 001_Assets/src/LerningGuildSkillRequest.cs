/*
 * Requests learning one guild skill by skill number.
 */
using UnityEngine;

public class LerningGuildSkillRequest : RequestPacket
{
	private int skill_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_LERNING_KBN;
		}
	}

	public LerningGuildSkillRequest(int skill_no)
	{
		this.skill_no = skill_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// A constant int 0 is written ahead of the skill number.
		request.WriteInt(0);
		request.WriteInt(skill_no);
	}
}

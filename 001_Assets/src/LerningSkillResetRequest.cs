/*
 * Requests a learned-skill reset; the packet type alone carries the request and the body is empty.
 */
using UnityEngine;

public class LerningSkillResetRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_RESET_KBN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/*
 * Requests the full shortcut layout; the body is empty, so only the packet type is sent.
 */
using UnityEngine;

// 스킬 단축키 리스트 요청
public class SkillShortcutListRequest : RequestPacket
{
    public SkillShortcutListRequest() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_SKILL_SHORTCUT_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
};

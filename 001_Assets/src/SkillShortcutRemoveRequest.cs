/*
 * Builds a request that clears one shortcut slot, addressed by set, page and slot index; unlike
 * the add request, it carries no category or id.
 */
using UnityEngine;

// 스킬 단축키 해제 요청
public class SkillShortcutRemoveRequest : RequestPacket
{
    public SkillShortcutRemoveRequest( short set_no,
										short page_no,
										short shortcut_no )
    {
        this.set_no = set_no;
        this.page_no = page_no;
        this.shortcut_no = shortcut_no;
    }

	public PacketType packetType
	{
		get { return PacketType.PACKET_SKILL_SHORTCUT_REMOVE; }
	}

	// 세트 인덱스
    public virtual short set_no { get; protected set; }

	// 페이지 인덱스
    public virtual short page_no { get; protected set; }

	// 단축키 인덱스
    public virtual short shortcut_no { get; protected set; }

	/// <summary>
	/// The three indexes go out as shorts in set, page, slot order.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(set_no);
		request.WriteShort(page_no);
		request.WriteShort(shortcut_no);
	}
};

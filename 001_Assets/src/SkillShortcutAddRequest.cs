/*
 * Builds a request that binds a skill or an item to one shortcut slot, addressed by set, page and
 * slot index. The constructor stores all five values, and WriteRequestBody emits them in a fixed
 * order.
 */
using UnityEngine;

// 스킬 단축키 등록 요청
public class SkillShortcutAddRequest : RequestPacket
{
	public PacketType packetType
	{
		get { return PacketType.PACKET_SKILL_SHORTCUT_ADD; }
	}

	// 세트 인덱스
	public virtual short set_no { get; protected set; }

	// 페이지 인덱스
	public virtual short page_no { get; protected set; }

	// 단축키 인덱스
	public virtual short shortcut_no { get; protected set; }
	
	/// <summary>1:스킬, 2:아이템</summary>
	public virtual short category { get; protected set; }
	public virtual long id { get; protected set; }

    public SkillShortcutAddRequest( short set_no,
									short page_no,
									short shortcut_no,
									short category,
									long id )
    {
        this.set_no = set_no;
        this.page_no = page_no;
        this.shortcut_no = shortcut_no;
		this.category = category;
		this.id = id;
    }

	/// <summary>
	/// Set, page, slot and category go out as shorts, then id as a 64-bit value; the body carries
	/// no field tags, so this order is the format.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(set_no);
		request.WriteShort(page_no);
		request.WriteShort(shortcut_no);
		request.WriteShort(category);
		request.WriteLongLong(id);
	}
};

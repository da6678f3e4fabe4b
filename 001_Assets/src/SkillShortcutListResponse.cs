/*
 * Reads the whole shortcut layout: three shorts giving the set, page and slot counts, then one
 * category-and-id entry for every slot in one flat array. The indexer slices that array into one
 * set's entries by copying a block of page-times-slot length.
 */
using UnityEngine;

// 스킬 단축키 리스트 응답
public class SkillShortcutListResponse : ResponsePacket
{
	public class Info
	{
		public Info() {}

		/// <summary>1:스킬, 2:아이템</summary>
		public virtual short category { get; protected set; }
		public virtual long id { get; protected set; }

		public void ReadResponse(BinaryInputStream response)
		{
			category	= response.ReadShort();
			id			= response.ReadLongLong();
		}
	};

    public SkillShortcutListResponse() { }

	/// <summary>세트 최대 개수, 현재 사용 중인 개수는 '단축키 편집 기능 분석' 참조</summary>
	public virtual short max_set { get; protected set; }

	/// <summary>페이지 최대 개수</summary>
	public virtual short max_page { get; protected set; }

	/// <summary>단축키 최대 개수</summary>
	public virtual short max_shortcut { get; protected set; }

	public virtual Info[] shortcuts { get; protected set; }
	public virtual Info[] this[short set_no]{ get {
		// Example: 2 pages of 10 slots make each set 20 entries, so set 1 copies entries 20 to 39;
		// a set_no at or past max_set makes Array.Copy throw.
		int length = max_page * max_shortcut;
		Info[] ret = new Info[length];
		System.Array.Copy( shortcuts, length * set_no, ret, 0, length );
		return ret;
	}}

	public override bool ReadResponse(BinaryInputStream response)
	{
		max_set		= response.ReadShort();
		max_page	= response.ReadShort();
		max_shortcut= response.ReadShort();
		int length	= max_set * max_page * max_shortcut;

		shortcuts = new Info[length];

		for( int i = 0; i < length; ++i )
		{
			Info info = new Info();
			info.ReadResponse( response );
			shortcuts[i] = info;
		}

		return true;
	}
};

/// <summary>
/// Loads facility level rows (id, level, section count, required exp, script) from a binary stream
/// and looks them up by id plus level, or by id plus accumulated exp. dispose resets the array to
/// empty rather than null, so the lookups iterate without a null check. FindInExp never returns
/// null: it starts from a newly constructed row and returns that row when no match beats its level.
/// FindInLevel returns the exact match or null.
/// </summary>
public class GuildRoomFacilityLevelUpData : Avabel.ICreate {
	GuildRoomFacilityLevelUpElement[] m_elements = new GuildRoomFacilityLevelUpElement[0];

	public GuildRoomFacilityLevelUpData() {}

	public GuildRoomFacilityLevelUpElement[] elements { get { return m_elements; } }

	public bool Create (byte[] bytes) {
		return create (bytes, bytes.Length);
	}

	public bool create (byte[] bytes, int size)
	{
		ByteArrayInputStream _is = new ByteArrayInputStream (bytes, size);
		if (_is == null) {
			return false;
		}
		bool result = create (_is);
		_is = null;
		return result;
	}

	public bool create (InputStream ist)
	{
		dispose ();

		FileDataInputStream fis = new FileDataInputStream (ist);
		short version;
		fis.readHeader (out version);

		//データの件数を読み込む
		int max = fis.readInt ();
		//データを格納するための配列を生成する
		if (0 < max) {
			m_elements = new GuildRoomFacilityLevelUpElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			fis.seekElementAt(i);
			GuildRoomFacilityLevelUpElement element = m_elements [i] = new GuildRoomFacilityLevelUpElement ();
			element.id = fis.readInt ();
			element.level = fis.readInt ();
			element.section_count = fis.readInt ();
			element.exp = fis.readInt ();
			element.script = fis.readUtf8Len1 ();
		}
		return true;
	}

	public void dispose ()
	{
		if (m_elements != null) {
			for (int i = m_elements.Length - 1; 0 <= i; i--) {
				if (m_elements [i] != null) {
					m_elements [i] = null;
				}
			}
			m_elements = new GuildRoomFacilityLevelUpElement[0];
		}
	}

	public GuildRoomFacilityLevelUpElement FindInExp (int id, int exp)
	{
		GuildRoomFacilityLevelUpElement find_element = new GuildRoomFacilityLevelUpElement();
		foreach (var element in m_elements) {
			// Keeps the highest-level row of this id whose exp is at or below the given value;
			// with rows at levels 1, 2 and 3 needing 0, 100 and 300 exp, an exp of 150 settles on
			// level 2 in any row order.
			if (element.id == id && element.exp <= exp && element.level > find_element.level) {
				find_element = element;
			}
		}
		return find_element;
	}

	public GuildRoomFacilityLevelUpElement FindInLevel (int id, int level)
	{
		foreach (var element in m_elements) {
			if (element.id == id && element.level == level) {
				return element;
			}
		}
		return null;
	}
}

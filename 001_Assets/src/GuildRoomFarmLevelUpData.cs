/// <summary>
/// Loads farm level rows (id, level, required exp, script, and farm, fish, mine and tree amounts)
/// from a binary stream and looks them up by id plus level, or by id plus exp. dispose resets the
/// array to empty rather than null, so loops need no null check. FindInExp never returns null: it
/// starts from a newly constructed row and returns it when no match beats its level. FindInLevel
/// returns the exact id and level match or null.
/// </summary>
public class GuildRoomFarmLevelUpData : Avabel.ICreate {
	GuildRoomFarmLevelUpElement[] m_elements = new GuildRoomFarmLevelUpElement[0];

	public GuildRoomFarmLevelUpData() {}

	public GuildRoomFarmLevelUpElement[] elements { get { return m_elements; } }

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
			m_elements = new GuildRoomFarmLevelUpElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			fis.seekElementAt(i);
			// Writes through the elements property, which returns the same array just assigned to
			// m_elements.
			GuildRoomFarmLevelUpElement element = elements [i] = new GuildRoomFarmLevelUpElement ();
			element.id = fis.readInt ();
			element.level = fis.readInt ();
			element.exp = fis.readInt ();
			element.script = fis.readUtf8Len1 ();
			element.farm_amount = fis.readInt ();
			element.fish_amount = fis.readInt ();
			element.mine_amount = fis.readInt ();
			element.tree_amount = fis.readInt ();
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
			m_elements = new GuildRoomFarmLevelUpElement[0];
		}
	}

	public GuildRoomFarmLevelUpElement FindInExp (int id, int exp)
	{
		GuildRoomFarmLevelUpElement find_element = new GuildRoomFarmLevelUpElement();
		foreach (var element in m_elements) {
			// With rows of one id at levels 1, 2 and 3 needing 0, 100 and 300 exp, an exp of 299
			// settles on level 2 whatever the row order.
			if (element.id == id && element.exp <= exp && element.level > find_element.level) {
				find_element = element;
			}
		}
		return find_element;
	}

	public GuildRoomFarmLevelUpElement FindInLevel (int id, int level)
	{
		foreach (var element in m_elements) {
			if (element.id == id && element.level == level) {
				return element;
			}
		}
		return null;
	}
}

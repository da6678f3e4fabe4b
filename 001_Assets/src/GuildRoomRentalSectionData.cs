/// <summary>
/// Loads rental section rows, each an id and a guild point value, from a binary stream, and finds a
/// row by id with a linear scan. dispose sets the array to null, so after loading zero records
/// elements is null. Find returns null in that case as well as when no id matches.
/// </summary>
public class GuildRoomRentalSectionData : Avabel.ICreate {
	GuildRoomRentalSectionElement[] m_elements = new GuildRoomRentalSectionElement[0];

	public GuildRoomRentalSectionData() {}

	public GuildRoomRentalSectionElement[] elements { get { return m_elements; } }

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
			m_elements = new GuildRoomRentalSectionElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			fis.seekElementAt(i);
			GuildRoomRentalSectionElement element = m_elements [i] = new GuildRoomRentalSectionElement ();
			// Each record is two ints read in this order; the header version is not used.
			element.id = fis.readInt ();
			element.guild_point = fis.readInt ();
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
			m_elements = null;
		}
	}

	public GuildRoomRentalSectionElement Find (int id)
	{
		if (m_elements != null) {
			foreach (var element in m_elements) {
				if (element.id == id) {
					return element;
				}
			}
		}
		
		return null;
	}
}

/*
 * Loads the seed item table from a versioned binary stream, turning text fields into a harvest
 * TimeSpan and optional start and end dates. When the language is not Japanese, it applies the
 * localized name and description. FindAll lists the ids offered for a kind, player level and
 * moment. GetHarvestTime resolves a growing time, taking it from the lottery table for fish seeds.
 * GetMineSeedID and GetTreeSeedID return the first seed of those kinds. dispose leaves the array
 * null, and each query checks for that.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuildRoomSeedItemData : Avabel.ICreate {
	GuildRoomSeedItemElement[] m_elements = new GuildRoomSeedItemElement[0];

	public GuildRoomSeedItemData() {}

	public GuildRoomSeedItemElement[] elements { get { return m_elements; } }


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
			m_elements = new GuildRoomSeedItemElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			fis.seekElementAt(i);
			GuildRoomSeedItemElement element = m_elements [i] = new GuildRoomSeedItemElement ();
			element.id = fis.readInt ();
			element.kind = fis.readInt ();
			// Expects hours:minutes, so 2:30 gives 2 h 30 min, and parts after the second are
			// ignored. A part that fails to parse logs a warning and counts as 0. An empty string
			// leaves harvest_time as constructed.
			string harvest_work = fis.readUtf8Len1 ();
			if (!string.IsNullOrEmpty (harvest_work)) {
				string[] harvest_time = harvest_work.Split (new char[] { ':' });
				if (2 <= harvest_time.Length) {
					int hour = 0;
					int minute= 0;
					if (!int.TryParse (harvest_time [0], out hour)) {
						Debug.LogWarning ("xls data error : GuildRoomSeedItemData.TimeSpan.Hour[" + harvest_time [0] + "]");
					}
					if (!int.TryParse (harvest_time [1], out minute)) {
						Debug.LogWarning ("xls data error : GuildRoomSeedItemData.TimeSpan.Minute[" + harvest_time [1] + "]");
					}
					element.harvest_time = new System.TimeSpan(hour, minute, 0);
				} else {
					Debug.LogWarning ("xls data error : GuildRoomSeedItemData.TimeSpan:" + harvest_work);
				}
			}
			element.need_item = fis.readInt ();
			element.cost = fis.readInt ();
			element.day_of_week = fis.readInt ();
			element.lottery_id_field_fish = fis.readInt ();
			// The same variable is reused for the start and end strings; each is parsed as
			// yyyyMMdd at midnight and left as constructed when empty or unparsable.
			harvest_work = fis.readUtf8Len1 ();
			DateTime time_start;
			if (!string.IsNullOrEmpty (harvest_work) && DateTime.TryParseExact (
				harvest_work,
				"yyyyMMdd",
				null,
				System.Globalization.DateTimeStyles.None,
				out time_start)) {
				element.time_start = time_start;
			}
			harvest_work = fis.readUtf8Len1 ();
			DateTime time_end;
			if (!string.IsNullOrEmpty (harvest_work) && DateTime.TryParseExact (
				harvest_work,
				"yyyyMMdd",
				null,
				System.Globalization.DateTimeStyles.None,
				out time_end)) {
				element.time_end = time_end;
			}

			// Each version appends fields: name (1); need level, exp and mine/tree lottery id (2);
			// description (3); grow text id (4). Older files leave those fields as constructed.
			if (1 <= version) {
				element.name = fis.readUtf8Len1 ();
			}
			if (2 <= version) {
				element.need_level = fis.readInt ();
				element.exp = fis.readInt ();
				element.lottery_id_mine_tree = fis.readInt ();
			}
			if (3 <= version) {
				element.description = fis.readUtf8Len2 ();
			}
			if (4 <= version) {
				element.grow_text_id = fis.readInt();
			}

			//多言語対応
			if (StringTable.languageType != LanguageType.Japanese)
			{
				// Same key scheme as the furniture table: zero-padded id first, then the plain id,
				// with _1 for the name and _2 for the description.
				var cellname = "GuildRoomSeedItemTable" + string.Format("{0:000000000}",element.id) + "_1";
				string strname;
				if(StringTable.XlsDataDictionary.TryGetValue(cellname , out strname) 
				   || StringTable.XlsDataDictionary.TryGetValue("GuildRoomSeedItemTable" + element.id + "_1", out strname))
				{
					element.name = strname;
				}

				cellname = "GuildRoomSeedItemTable" + string.Format("{0:000000000}",element.id) + "_2";
				string strdesc;
				if(StringTable.XlsDataDictionary.TryGetValue(cellname, out strdesc) 
				   || StringTable.XlsDataDictionary.TryGetValue("GuildRoomSeedItemTable" + element.id + "_2", out strdesc))
				{
					element.description = strdesc;
				}
			}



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

	public GuildRoomSeedItemElement Find (int id)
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

	/// <summary>
	/// Returns ids that match the kind, have need_level at or below level, are offered every day or
	/// on now_time's weekday (DayOfWeek as an int, Sunday 0), and fall inside the start and end
	/// bounds.
	/// </summary>
	public int[] FindAll(int kind, int level, DateTime now_time) {
		List<int> id_list = new List<int> ();
		if (m_elements == null) {
			return id_list.ToArray ();
		}
		foreach (var element in m_elements) {
			if (element.kind != kind) {
				continue;
			}
			if (level < element.need_level) {
				continue;
			}
			if (element.day_of_week != GuildRoomSeedItemElement.dayOfWeekEvery && element.day_of_week != (int)now_time.DayOfWeek) {
				continue;
			}
			// Both bounds are inclusive, but the end date sits at midnight, so a now_time later
			// that same day is already past it.
			if (element.time_start != null && now_time < element.time_start) {
				continue;
			}
			if (element.time_end != null && element.time_end < now_time) {
				continue;
			}
			id_list.Add (element.id);
		}
		return id_list.ToArray ();
	}

	/// <summary>
	/// Reads from the table held by GlobalResources.instance rather than from this object; returns
	/// false with a zero TimeSpan when the seed id is unknown.
	/// </summary>
	public bool GetHarvestTime(int seed_id, out System.TimeSpan harvest_time) {
		harvest_time = new System.TimeSpan ();
		var instance = GlobalResources.instance;
		var data = instance.guildRoomSeedItemData;
		var seed_element = data.Find (seed_id);
		if (seed_element != null) {
			if (seed_element.kind == GuildRoomSeedItemElement.kindIdFish) {
				System.TimeSpan fleshwaterTime;
				// Fish seeds take the second output of GetFishTime and discard the first; an
				// unknown lottery id yields zero.
				instance.guildRoomSeedLotteryData.GetFishTime (seed_element.lottery_id_field_fish, out fleshwaterTime, out harvest_time);
			} else {
				harvest_time = seed_element.harvest_time;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first mine-kind seed in table order, or 0 when none exists or nothing is loaded.
	/// </summary>
	public int GetMineSeedID() {
		if (m_elements == null) {
			return 0;
		}
		foreach (var element in m_elements) {
			if (element.kind == GuildRoomSeedItemElement.kindIdMine) {
				return element.id;
			}
		}
		return 0;
	}

	/// <summary>
	/// Same as GetMineSeedID, but for the tree kind.
	/// </summary>
	public int GetTreeSeedID() {
		if (m_elements == null) {
			return 0;
		}
		foreach (var element in m_elements) {
			if (element.kind == GuildRoomSeedItemElement.kindIdTree) {
				return element.id;
			}
		}
		return 0;
	}
}

/*
 * Loads seed lottery rows from a binary stream, keeping only the id, a bonus value and a fishing
 * wait time. GetFishTime exposes that wait time by lottery id;
 * GuildRoomSeedItemData.GetHarvestTime calls it for fish seeds.
 */
using System;
using UnityEngine;

public class GuildRoomSeedLotteryData : Avabel.ICreate {
	GuildRoomSeedLotteryElement[] m_elements = new GuildRoomSeedLotteryElement[0];

	public GuildRoomSeedLotteryData() {}

	public GuildRoomSeedLotteryElement[] elements { get { return m_elements; } }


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
			m_elements = new GuildRoomSeedLotteryElement[max];
		}

		// 読み込んだ件数分データを読み込む
		for (int i = 0; i < max; i++) {
			fis.seekElementAt(i);
			GuildRoomSeedLotteryElement element = m_elements [i] = new GuildRoomSeedLotteryElement ();
			element.id = fis.readInt ();
			element.bonus = fis.readInt ();
			// Five (int, float, int) groups are read and discarded, only to advance past them to
			// the wait time string.
			for (int elementIdx = 0; elementIdx < 5; elementIdx++) {
				fis.readInt ();
				fis.readFloat ();
				fis.readInt ();
			}
			// Parsed as hours:minutes like the seed table: a bad part logs a warning and counts as
			// 0, and fewer than two parts logs a warning and leaves fish_time as constructed.
			string harvest_waittime = fis.readUtf8Len1 ();
			if (!string.IsNullOrEmpty (harvest_waittime)) {
				string[] harvest_time = harvest_waittime.Split (new char[] { ':' });
				if (2 <= harvest_time.Length) {
					int hour = 0;
					int minute= 0;
					if (!int.TryParse (harvest_time [0], out hour)) {
						Debug.LogWarning ("xls data error : GuildRoomSeedLotteryData.TimeSpan.fishTime.Hour[" + harvest_time [0] + "]");
					}
					if (!int.TryParse (harvest_time [1], out minute)) {
						Debug.LogWarning ("xls data error : GuildRoomSeedLotteryData.TimeSpan.fishTime.Minute[" + harvest_time [1] + "]");
					}
					element.fish_time = new System.TimeSpan(hour, minute, 0);
				} else {
					Debug.LogWarning ("xls data error : GuildRoomSeedLotteryData.TimeSpan.fishTime:" + harvest_waittime);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// 釣りの待ち時間 (抽選IDのfish_time)
	/// </summary>
	public void GetFishTime (int id, out System.TimeSpan freshwaterTime, out System.TimeSpan marineTime)
	{
		// Both outputs get the first matching row's fish_time; both stay zero when nothing is
		// loaded or no row has the id.
		freshwaterTime = System.TimeSpan.Zero;
		marineTime = System.TimeSpan.Zero;
		if (m_elements == null) {
			return;
		}
		for (int i = 0; i < m_elements.Length; i++) {
			if (m_elements [i] != null && m_elements [i].id == id) {
				freshwaterTime = m_elements [i].fish_time;
				marineTime = m_elements [i].fish_time;
				return;
			}
		}
	}

	public void dispose ()
	{
		// Sets the array to null, so an empty file also leaves elements null afterwards.
		if (m_elements != null) {
			for (int i = m_elements.Length - 1; 0 <= i; i--) {
				if (m_elements [i] != null) {
					m_elements [i] = null;
				}
			}
			m_elements = null;
		}
	}
}

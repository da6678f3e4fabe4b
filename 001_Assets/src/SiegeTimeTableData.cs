/*
 * Loads a versioned binary list of siege sessions, each one a day plus start and end times of day
 * kept as strings. IsSession decides from a given moment whether a session is running. It calls
 * the callback exactly once: with the running session when one covers now_time, otherwise with the
 * upcoming entry whose end moment is earliest, or with null when none qualifies. Start and end
 * strings are parsed only inside IsSession, so a badly formed time raises an error there rather
 * than at load.
 */
using System;

/// <summary>
/// 攻城戦期間タイムテーブル保持クラス
/// </summary>
public class SiegeTimeTableData : Avabel.ICreate
{
	public int element_count;
	public SiegeTimeTableElement[] elements;

	// 要素を生成バイナリから構築可能化用コンストラクタ
	public SiegeTimeTableData()
	{
		element_count = 0;
		elements = null;
	}
	
	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}
	
	// 要素を生成バイナリから構築
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null)
		{
			return false;
		}

		bool result = create(bais);
		bais = null;
		return result;
	}

	// 要素を生成バイナリストリームから構築
	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);
		
		element_count = dis.readInt();
		if (element_count > 0)
		{
			elements = new SiegeTimeTableElement[element_count];
		}

		for (int loop = 0; loop < element_count; ++loop)
		{
			dis.seekElementAt(loop);

			SiegeTimeTableElement _element = elements[loop] = new SiegeTimeTableElement();
			// The day must be exactly eight digits in yyyyMMdd form, otherwise ParseExact throws
			// and loading stops.
			_element.game_period = DateTime.ParseExact(dis.readUtf8Len1(), "yyyyMMdd", null);
			_element.game_start_time = dis.readUtf8Len1();
			_element.game_end_time = dis.readUtf8Len1();
		}
		return true;
	}

	public void dispose()
	{
		if (elements != null)
		{
			for (int loop = 0; loop < element_count; ++loop)
			{
				if (elements[loop] != null)
				{
					elements[loop] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	private bool IsSameDay(DateTime time1, DateTime time2)
	{
		// Compares calendar date only; the time of day is ignored.
		return (time1.Year == time2.Year && time1.Month == time2.Month && time1.Day == time2.Day);
	}
	public bool IsSession(Action<SiegeTimeTableElement> dst, DateTime now_time)
	{
		SiegeTimeTableElement low_time_ele = null;
		DateTime? low_time_max = default(DateTime?);
		for (int loop = 0; loop < element_count; loop++)
		{
			if (elements[loop] == null)
			{
				continue;
			}
			// Times are parsed on every call, for example "20:00" and "21:00".
			TimeSpan start_time = TimeSpan.Parse(elements[loop].game_start_time);
			TimeSpan end_time = TimeSpan.Parse(elements[loop].game_end_time);
			// The day's midnight plus the end time gives the session's end moment, for example
			// that day at 21:00 for an end of "21:00".
			DateTime end_date = new DateTime(elements[loop].game_period.Ticks + end_time.Ticks);

			// 開催中イベントの場合
			if (IsSameDay(end_date, now_time) && start_time <= now_time.TimeOfDay && end_time > now_time.TimeOfDay)
			{// コールバックでイベント参照して抜ける
				dst(elements[loop]);
				return true;
			}

			if (end_date >= now_time)
			{// 次のイベントがあるのか
				if (!IsSameDay(end_date, now_time) || start_time > now_time.TimeOfDay || now_time.TimeOfDay < end_time)
				{// その日当日ではないか、当日であれば開始時間済みであれば
					// Among the remaining candidates, only the one with the earliest end moment is
					// kept.
					if (!low_time_max.HasValue || low_time_max.Value > end_date)
					{// 次のイベント一番近いもの保持
						low_time_ele = elements[loop];
						low_time_max = end_date;
					}
				}
			}
		}

		// 次のイベント
		dst(low_time_ele);
		// False means no session is running; the callback has already been given the next session
		// or null.
		return false;
	}
}

/// <summary>
/// 攻城戦期間タイムテーブル要素
/// </summary>
public class SiegeTimeTableElement
{
	public DateTime		game_period;					// 公開期間
	public string		game_start_time;				// 実施開始日時
	public string		game_end_time;					// 実施終了日時

	public SiegeTimeTableElement()
	{
		game_start_time		= string.Empty;
		game_end_time		= string.Empty;
	}
};

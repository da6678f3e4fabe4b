/*
 * Loads technical battle master records from a binary stream and answers lookups filtered by id,
 * course, type, display period and permitted locale. Create hands a key reader, an element reader
 * and a key selector to the base class, and ReadElement must consume fields in exactly the stored
 * order. The query methods combine the element's isPermitLocale flag with isEnableDate or
 * isWithinThisWeek from this class. When the language is not Japanese, names and descriptions are
 * replaced with localized table strings where a key exists.
 */
using System;

using System.Collections.Generic;

using System.Globalization;


using Avabel;



//テクニカルバトルマスタデータ

public class TechnicalBattleData : DataDicAbstract<int, TechnicalBattleElement>

{

	public TechnicalBattleData() : base()

	{

	}



	/// <summary>
	/// The three private methods below are the callbacks given to the base Create, and the return
	/// value is the base's result.
	/// </summary>
	public override bool Create(byte[] bytes)

	{

		return Create(bytes

					  , ReadKey

					  , ReadElement

					  , KeyGet

		             );

	}



	/// <summary>
	/// Records are keyed by their id field, the same value ReadElement reads first for each record.
	/// </summary>
	private int KeyGet(TechnicalBattleElement element)

	{

		return element.id;

	}



	private int ReadKey(BinaryStreamReader reader)

	{

		return reader.ReadInt();

	}



	/// <summary>
	/// Each read advances the stream, so the field order here must match the stored layout exactly;
	/// reordering or dropping one read shifts every later field.
	/// </summary>
	private TechnicalBattleElement ReadElement(BinaryStreamReader reader)

	{

		var ele = new TechnicalBattleElement();

		ele.id                         = reader.ReadInt();

		ele.name                       = reader.ReadShortString();



		ele.course                     = reader.ReadByte();

		ele.type                       = reader.ReadByte();



		ele.cost_dp                    = reader.ReadShort();

		ele.disp_dungeon_id            = reader.ReadInt();

		ele.limit_time                 = reader.ReadInt();

		ele.map_no                     = reader.ReadInt();

		ele.reward_judge               = reader.ReadInt();

		ele.exp                        = reader.ReadInt();

		ele.job_exp                    = reader.ReadInt();

		ele.money                      = reader.ReadInt();

		ele.lv_limit                   = reader.ReadInt();

		ele.death_penalty              = reader.ReadInt();



		ele.start_date = new DateTime(1, 1, 1);

		ele.end_date   = new DateTime(9999, 1, 1);



		var date_str = string.Empty;



		date_str = reader.ReadShortString();

		// The first pair of date strings uses the slash form parsed by conv_stringDate, and an
		// empty string yields the given default of year 1 for the start and year 9999 for the end.
		ele.start_date = conv_stringDate(date_str, 1, 1, 1);

		date_str = reader.ReadShortString();

		ele.end_date = conv_stringDate(date_str, 9999, 1, 1);



		ele.limit_reincarnation_count_min = reader.ReadInt();



		ele.permitLangCSV            = reader.ReadShortString();

		ele.key_Item                 = reader.ReadInt();

		// The byte is cast without a range check, so an unknown value becomes an unnamed
		// ConsumeType.
		ele.consumeType              = (TechnicalBattleElement.ConsumeType)reader.ReadByte();

		ele.supposition_inspection   = reader.ReadShortString();



		// 各種日付データ、文字列として読み込んで変換する（空文字なら未設定とする）

		date_str = reader.ReadShortString();

		// This second date string overrides the first only when it is non-empty. A valid
		// yyyy/MM/dd HH:mm:ss value replaces the date, an invalid one resets it to year 1
		// midnight, and an empty one keeps the conv_stringDate result.
		if (date_str != string.Empty && !DateTime.TryParseExact(date_str, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out ele.start_date))

		{

			ele.start_date = new DateTime(1, 1, 1, 0, 0, 0);

		}



		date_str = reader.ReadShortString();

		// An unparseable end string sets end_date to year 1, so isEnableDate is false for this
		// record at any time.
		if (date_str != string.Empty && !DateTime.TryParseExact(date_str, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out ele.end_date))

		{

			ele.end_date = new DateTime(1, 1, 1, 0, 0, 0);

		}



		ele.shop_no					 = reader.ReadInt();		// 購入ダンジョンではないので存在しない



		ele.participationNum		 = reader.ReadByte();

		ele.description				 = reader.ReadShortString();



		// campaignId is read only if bytes remain; otherwise it keeps the int default of 0.
		if(!reader.endOfStream)

		{

			// 存在するので

			ele.campaignId			 = reader.ReadInt();

		}



		// 追加で検査人数上限の列が追加されていましたのでこいつは読まないといけない

		if(version >= 16)

		{

			// Read only when the base class's version value is 16 or more; for older data
			// limit_inspection stays 0.
			ele.limit_inspection = reader.ReadInt();

		}







		if(StringTable.languageType != LanguageType.Japanese)

		{

			string tmpStr;



			// The localized name key is built from the id, so id 42 gives TechnicalBattle42_1, and
			// the _2 key drives description. A missing key keeps the stored text.
			if(StringTable.XlsDataDictionary.TryGetValue("TechnicalBattle" + ele.id + "_1", out tmpStr))

			{

				ele.name					 = tmpStr;

			}



			if(StringTable.XlsDataDictionary.TryGetValue("TechnicalBattle" + ele.id + "_2", out tmpStr))

			{

				ele.description				 = tmpStr;

			}

		}







		return ele;

	}



	/// <summary>

	/// IDから要素ひとつ検索

	/// </summary>

	/// <param name="in_id"></param>

	/// <returns></returns>

	public TechnicalBattleElement find(int in_id)

	{

		return FindInternal(in_id);

	}

	/// <summary>

	/// IDから要素ひとつ検索(言語対応＆日付対応)

	/// </summary>

	/// <param name="in_id"></param>

	/// <param name="nowTime"></param>

	/// <returns></returns>

	public TechnicalBattleElement find(int in_id, DateTime nowTime)

	{

		// Unlike find(int), this also requires the record to be inside its display period and
		// allowed for the current locale.
		return FindInternal((check) => { return (check.id == in_id) && isEnableDate(check, nowTime) && (check.isPermitLocale); });

	}



	/// <summary>

	/// 指定済みの、course と type を持つ要素を全検索(言語対応＆日付対応)

	/// </summary>

	/// <param name="course"></param>

	/// <param name="type"></param>

	/// <param name="nowTime"></param>

	/// <returns></returns>

	public List<TechnicalBattleElement> GetList(TechnicalBattleElement.Course course, TechnicalBattleElement.Type type, DateTime nowTime)

	{

		// Course and type are compared as raw bytes, so any enum member sharing a value matches
		// the same records.
		return FindAllInternal((check) => { return (check.isPermitLocale && (check.course == (byte)course) && (check.type == (byte)type) && isEnableDate(check, nowTime)); });

	}



	/// <summary>

	/// ランキング専用版、指定済みの、course と type を持つ要素を全検索(言語対応＆日付対応)

	/// </summary>

	/// <param name="course"></param>

	/// <param name="type"></param>

	/// <param name="nowTime"></param>

	/// <returns></returns>

	public List<TechnicalBattleElement> GetListForThisWeekRanking(TechnicalBattleElement.Course course, TechnicalBattleElement.Type type, DateTime nowTime)

	{

		// Same filter as GetList but uses isWithinThisWeek instead of isEnableDate, so records
		// that ended earlier in the current week still appear.
		return FindAllInternal((check) => { return (check.isPermitLocale && (check.course == (byte)course) && (check.type == (byte)type) && isWithinThisWeek(check, nowTime)); });

	}



	public List<TechnicalBattleElement> FindAll(DateTime nowTime)

	{

		return FindAllInternal((check) => { return (check.isPermitLocale && isEnableDate(check, nowTime)); });

	}



	/// <summary>
	/// Parses a slash-separated year/month/day string, and missing or empty parts fall back to the
	/// defaults, so a year-only string keeps the default month and day. A non-numeric part makes
	/// int.Parse throw, and an impossible day makes the DateTime constructor throw.
	/// </summary>
	private DateTime conv_stringDate(string _date_str, int _def_yy, int _def_mm, int _def_dd)

	{

		DateTime _retval = new DateTime(_def_yy, _def_mm, _def_dd);

		if (_date_str != string.Empty)

		{

			string[] _date_arr = _date_str.Split(new char[] { '/' });

			int _yy = (_date_arr.Length > 0 && _date_arr[0] != string.Empty ? int.Parse(_date_arr[0]) : _def_yy);

			int _mm = (_date_arr.Length > 1 && _date_arr[1] != string.Empty ? int.Parse(_date_arr[1]) : _def_mm);

			int _dd = (_date_arr.Length > 2 && _date_arr[2] != string.Empty ? int.Parse(_date_arr[2]) : _def_dd);



			_retval = new DateTime(_yy, _mm, _dd);

		}

		return _retval;

	}



	/// <summary>
	/// The period is half-open: now equal to start_date counts as open, and now equal to end_date
	/// counts as closed.
	/// </summary>
	private bool isEnableDate(TechnicalBattleElement _ele, DateTime now)

	{

		return (now >= _ele.start_date && now < _ele.end_date);

	}



	/// <summary>
	/// True if the record is open now, or if it has already started and either started at or after
	/// the latest Sunday midnight or ends after that moment.
	/// </summary>
	private bool isWithinThisWeek(TechnicalBattleElement _ele, DateTime now)

	{

		if (isEnableDate(_ele, now))

		{

			return true;

		}



		// 日曜日の00:00を出す

		DateTime sundayBegin = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0) - TimeSpan.FromDays((double)now.DayOfWeek);



		// sundayBegin is today's midnight minus DayOfWeek days, with Sunday as 0, so on a
		// Wednesday it is three days back. A record that ran Monday to Tuesday is still true that
		// Wednesday, while one that ended the previous Saturday is false.
		if ((now >= _ele.start_date && _ele.start_date >= sundayBegin) // 開始済み かつ 日曜日の0:00以降にオープン

			||(now >= _ele.start_date && sundayBegin < _ele.end_date))  // 開始済み かつ 日曜日の0:00より後に終了

		{

			return true;

		}

		return false;

	}

}

/*
 * Builds total point ranking event records from the master data stream, parsing their period
 * strings and bonus item lists, and looks them up by event id or by the current time. Create fills
 * the inherited elements array in place, one indexed element at a time. Both lookups scan linearly
 * and return the first match, or null when there is none.
 */
using Avabel;

using System;



//総得点ランキングイベントマスタデータ

public class TotalPointRankingEventData : MasterData<TotalPointRankingEventElement>

{

	public TotalPointRankingEventData() : base()

	{

	}



	protected override void Create(FileDataInputStream dis, short version, int element_count)

	{

		// 要素分保持する情報確保

		var ls = new TotalPointRankingEventElement[element_count];



		// データの格納開始で元の要素に戻す

		elements = ls;



		for (int i = 0; i < element_count; i++)

		{

			dis.seekElementAt(i);



			var ele = ls[i] = new TotalPointRankingEventElement();



			ele.eventID = dis.readInt();

			ele.eventName = dis.readUtf8Len1();



			// 開始・終了

			{

				// 初期化

				ele.startDate = new DateTime(1, 1, 1, 0, 0, 0);



				string date_str = dis.readUtf8Len1();



				// An empty or unparseable yyyy/MM/dd HH:mm:ss string leaves the date at year 1
				// midnight. An endDate with that value means findFromTime never matches the event.
				if (date_str != string.Empty && !DateTime.TryParseExact(date_str, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ele.startDate))

				{

					ele.startDate = new DateTime(1, 1, 1, 0, 0, 0);

				}



				// 初期化

				ele.endDate = new DateTime(1, 1, 1, 0, 0, 0);



				date_str = dis.readUtf8Len1();



				if (date_str != string.Empty && !DateTime.TryParseExact(date_str, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ele.endDate))

				{

					ele.endDate = new DateTime(1, 1, 1, 0, 0, 0);

				}

			}



			// ボーナスアイテム

			{

				string bonusItemStr = dis.readUtf8Len1();



				// ";"で分割

				string[] bonusItemSp = bonusItemStr.Split(new char[] { ';' });



				// String.Split always returns at least one part, so bonusItemDataList is always
				// assigned, and it is an empty array when no part holds two values.
				if (bonusItemSp != null && bonusItemSp.Length > 0)

				{

					// 終了後リストの要素数が確定か

					var bonusItemList = new System.Collections.Generic.List<TotalPointRankingEventElement.BonusItemData>();



					// ボーナス分ループ

					for (int j = 0; j < bonusItemSp.Length; j++)

					{

						// スペースで分割

						string[] bonusItemParam = bonusItemSp[j].Split(new char[] { ' ' });



						// Parts are split on single spaces, so a double space produces an empty
						// second value and a rate of 0, and entries with fewer than two values are
						// dropped. For example, 101 1.5;102 2 yields item 101 at 1.5 and item 102
						// at 2.
						if (bonusItemParam != null && bonusItemParam.Length > 1)

						{

							// ボーナスIDとボーナス率を格納

							int bonusItemId = 0;

							if (!int.TryParse(bonusItemParam[0], out bonusItemId))

							{

								bonusItemId = 0;

							}



							float bonusRate = 0f;

							// Invariant culture with AllowThousands means the decimal separator is
							// always a dot and 1,000.5 reads as 1000.5, while unparseable text
							// becomes 0.
							if (!float.TryParse(bonusItemParam[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out bonusRate))

							{

								bonusRate = 0f;

							}



							// 格納

							var bonusData = new TotalPointRankingEventElement.BonusItemData();



							bonusData.itemNo = bonusItemId;

							bonusData.bonusRate = bonusRate;



							bonusItemList.Add(bonusData);

						}

					}



					ele.bonusItemDataList = bonusItemList.ToArray();

				}

			}



			// ローカライズ

			string tmpStr;

			// Localized names use the key TotalPointRankingEvent<eventID>_1, and a missing key
			// keeps the stored name.
			if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("TotalPointRankingEvent" + ele.eventID + "_" + "1", out tmpStr))

			{

				ele.eventName = tmpStr;

			}

		}

	}



	//イベントIDから要素一つ検索

	public TotalPointRankingEventElement find(int eventID)

	{

		var ele = elements;

		if (ele == null)

		{

			return null;

		}



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			if (ele[i].eventID == eventID)

			{

				return ele[i];

			}

		}



		return null;

	}



	//イベント受け渡し日付から要素一つ検索

	public TotalPointRankingEventElement findFromTime(DateTime nowTime)

	{

		var ele = elements;

		if (ele == null)

		{

			return null;

		}



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			// The period is half-open, and when periods overlap, the earliest element in the array
			// wins.
			if (nowTime >= ele[i].startDate && nowTime < ele[i].endDate)

			{

				return ele[i];

			}

		}



		return null;

	}

}

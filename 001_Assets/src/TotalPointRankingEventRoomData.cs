/*
 * Loads room records for total point ranking events, then looks them up by room id or collects all
 * rooms of one event. Create fills the inherited elements array element by element, reading a
 * fixed set of fields for each room.
 */
using Avabel;



//総得点ランキングイベントルームマスタデータ



public class TotalPointRankingEventRoomData : MasterData<TotalPointRankingEventRoomElement>

{

	public TotalPointRankingEventRoomData() : base()

	{

	}



	protected override void Create(FileDataInputStream dis, short version, int element_count)

	{

		// 要素分保持する情報確保

		var ls = new TotalPointRankingEventRoomElement[element_count];



		// データの格納開始で元の要素に戻す

		elements = ls;



		for (int i = 0; i < element_count; i++)

		{

			dis.seekElementAt(i);



			var ele = ls[i] = new TotalPointRankingEventRoomElement();



			ele.eventID = dis.readInt();

			ele.roomID = dis.readInt();

			ele.roomName = dis.readUtf8Len1();

			ele.limitTimeSec = dis.readInt();

			ele.waitTimeSec = dis.readInt();

			ele.mapNo = dis.readInt();

			ele.suppositionInspection = dis.readInt();



			//ランダムで選択しなくなったので

			for(int j = 0; j < 2; j ++)

			{

				// Two stored ints are consumed here and not kept.
				dis.readInt();

			}



			// ローカライズ

			string tmpStr;

			// The localization key uses eventID rather than roomID, so all rooms of one event
			// receive the same localized name.
			if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("TotalPointRankingEventRoom" + ele.eventID + "_" + "1", out tmpStr))

			{

				ele.roomName = tmpStr;

			}

		}

	}



	//部屋IDから要素一つ検索

	public TotalPointRankingEventRoomElement find(int roomID)

	{

		var ele = elements;

		if (ele == null)

		{

			return null;

		}



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			if (ele[i].roomID == roomID)

			{

				return ele[i];

			}

		}



		return null;

	}



	//イベントIDから要素を全て検索

	public TotalPointRankingEventRoomElement[] findArrayFromEventID(int eventID)

	{

		var ele = elements;

		if (ele == null)

		{

			// Returns null when nothing is loaded, but an empty array when rooms are loaded and
			// none belong to the event.
			return null;

		}



		var tempList = new System.Collections.Generic.List<TotalPointRankingEventRoomElement>();



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			if (ele[i].eventID == eventID)

			{

				tempList.Add(ele[i]);

			}

		}



		return tempList.ToArray();

	}

}

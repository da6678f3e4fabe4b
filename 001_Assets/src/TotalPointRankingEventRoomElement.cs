//総得点ランキングイベントルームマスタデータ



public class TotalPointRankingEventRoomElement

{

	public int eventID;										//ID

	public int roomID;										//部屋ID

	public string roomName;									//部屋名

	public int limitTimeSec;								//クリア所要時間

	public int waitTimeSec;									//ポイント加算が始まるまで待ち時間

	public int mapNo;										//マップNo

	public int suppositionInspection;						//検査難易度



	/// <summary>
	/// Every field starts at zero or an empty name until a loader fills it in.
	/// </summary>
	public TotalPointRankingEventRoomElement()

	{

		eventID = 0;

		roomID = 0;

		roomName = string.Empty;

		limitTimeSec = 0;

		waitTimeSec = 0;

		mapNo = 0;

		suppositionInspection = 0;

	}



	#region デバッグ用



	public override string ToString()

	{

		// The debug string lists every field except limitTimeSec.
		return string.Format("eventID:{0} roomID:{1} roomName:{2} waitTimeSec:{3} mapNo:{4} suppositionInspection:{5}\n",

			eventID, roomID, roomName, waitTimeSec, mapNo, suppositionInspection);

	}



	#endregion

}

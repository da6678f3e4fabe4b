/// <summary>
/// 救援要請リストレスポンスパケットクラス
/// </summary>
public class ReliefListResponsePacket : ResponsePacket
{
	/// <summary>
	/// 救援要請リスト情報
	/// </summary>
	public struct ReliefInfo
	{
		public long room_uid;			//部屋ユニークID
		public int questNo;				//クエスト番号
		public int createCharacterNo;	//セッション作成キャラクター番号
		public int currentJoin;			//現参加者人数
		public int maxJoin;				//最大参加可能人数
		public int baseFieldNo;			//救援場のいるフィールドID
		public int crossFieldNo;		//救援場のいる画面のフィールドID
		public int portNo;				//救援場や戦闘画選択画面への移動時に使用するポートNo
	}

	/// <summary>
	/// 救援要請クエストをリストを格納
	/// </summary>
    public ReliefInfo[] infoS = new ReliefInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ReliefListResponsePacket()
    {
	}

	/// <summary>
	/// 情報の読み込み
	/// </summary>
	public override  bool ReadResponse(BinaryInputStream response)
	{
		// 救援要請リスト個数の取得
		int counter = response.ReadInt();
		// No result code precedes this list; the first int in the body is the entry count itself.
		infoS = new ReliefInfo[counter];
		// A count of 0 leaves an empty array; the initial empty array is replaced on every read.
		for (int counter1 = 0; counter1 < counter; counter1++)
		{
			//クエスト情報を格納する
			ReliefInfo reliefInfo = new ReliefInfo();
			// Each entry is one ReadLongLong room id followed by seven ReadInt values, read in
			// exactly the struct's field order.
			reliefInfo.room_uid = response.ReadLongLong();
			reliefInfo.questNo = response.ReadInt();
			reliefInfo.createCharacterNo = response.ReadInt();
			reliefInfo.currentJoin = response.ReadInt();
			reliefInfo.maxJoin = response.ReadInt();
			reliefInfo.baseFieldNo = response.ReadInt();
			reliefInfo.crossFieldNo = response.ReadInt();
			reliefInfo.portNo = response.ReadInt();
			// The struct is filled in a local and stored whole, so each array slot is written
			// once.
			infoS[counter1] = reliefInfo;
		}
		return true;
	}
}

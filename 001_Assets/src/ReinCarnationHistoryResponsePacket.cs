/// <summary>
/// 転生履歴レスポンスパケットクラス
/// </summary>
public class ReinCarnationHistoryResponsePacket : ResponsePacket
{
	/// <summary>
	/// Read first as an int; the list below is read whatever its value.
	/// </summary>
	public ServerApiResult result;
	public ReincarnationHistoryInfo[] infoS;
	
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public ReinCarnationHistoryResponsePacket()
	{
	}

	/// <summary>
	/// パケットの中身を読み込む
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// 個数の取得
		int counter = response.ReadInt();
		// The count is a full int, and each entry is two ints (reincarnation count, then feature
		// number), so N entries take 2N ints after the count.
		infoS = new ReincarnationHistoryInfo[counter];
		for (int counter1 = 0; counter1 < counter; counter1++)
		{
			// 転生回数の取得
			infoS[counter1].reincarnation_count = response.ReadInt();
			// 機能識別IDの取得
			infoS[counter1].feature_no = response.ReadInt();
		}
		return true;
	}
}

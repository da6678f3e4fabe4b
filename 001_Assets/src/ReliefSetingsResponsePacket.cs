/// <summary>
/// 救援要請設定応答パケットクラス
/// </summary>
public class ReliefSetingsResponsePacket : ResponsePacket
{
	/// <summary>
	/// レスポンスの処理結果
	/// </summary>
	private ServerApiResult result;
	
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ReliefSetingsResponsePacket()
    {
	}
	
	/// <summary>
	/// レスポンスの処理結果取得
	/// </summary>
	public ServerApiResult Result
	{
		get { return this.result; }
	}

	/// <summary>
	/// 情報の読み込み
	/// </summary>
	public override  bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

/// <summary>
/// シリアルキーコード取得レスポンス
/// </summary>
public class SelealKeyResponsePacket : ResponsePacket
{
	/// <summary>
	/// レスポンスの処理結果
	/// </summary>
	public ServerApiResult result;
	/// <summary>
	/// イベントＩＤ
	/// </summary>
	public int eventId;
	/// <summary>
	/// シリアルキーコード
	/// </summary>
	public string serialKey;
	
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SelealKeyResponsePacket()
    {
	}

	/// <summary>
	/// 情報の読み込み
	/// </summary>
	public override  bool ReadResponse(BinaryInputStream response)
	{
		this.eventId = response.ReadInt();
		this.result = (ServerApiResult)response.ReadInt();
		this.serialKey = response.ReadStdString(false);
		
		return true;
	}
}

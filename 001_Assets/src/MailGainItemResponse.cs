/// <summary>
///メール添付アイテム取得レスポンスパケット
/// </summary>
public class MailGainItemResponse : ResponsePacket
{
    /// <summary>クエリが成功したかどうか(エラーコード)</summary>
    public ServerApiResult result;
    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MailGainItemResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // Only the int status code is read, and true is returned whatever its value, so success
        // must be judged from result.
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

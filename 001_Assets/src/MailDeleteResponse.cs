/// <summary>
///メール削除レスポンスパケット
/// </summary>
public class MailDeleteResponse : ResponsePacket
{
    /// <summary>クエリが成功したかどうか(エラーコード)</summary>
    public ServerApiResult result;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MailDeleteResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // The body is a single int status code, and ReadResponse returns true whatever that code
        // is, so callers must check result.
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

/// <summary>
///メール送信レスポンスパケット
/// </summary>
public class MailPostResponse : ResponsePacket
{
    /// <summary>クエリが成功したかどうか(エラーコード)</summary>
    public ServerApiResult result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MailPostResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // A single int status code is the whole body, and ReadResponse returns true whatever its
        // value.
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}


/// <summary>
///ギルドメッセージ投稿レスポンスパケット
/// </summary>
public class GuildMessagePostResponse : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildMessagePostResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

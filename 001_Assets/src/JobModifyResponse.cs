
/// <summary>
///ジョブ変更レスポンスパケット
/// </summary>
public class JobModifyResponse : ResponsePacket
{
	
	/// <summary> クエリが成功したかどうか(エラーコード) </summary>
	public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public JobModifyResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.result = (ServerApiResult) response.ReadInt();
        return true;
	}
}


/// <summary>
///ブラックリスト更新/削除レスポンスパケット
/// </summary>
public class BlackListChangeResponsePacket : ResponsePacket
{

    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    

    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BlackListChangeResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.result = (ServerApiResult)response.ReadInt();
        return true;
	}
}

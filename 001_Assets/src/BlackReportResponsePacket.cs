
/// <summary>
///不正通報レスポンスパケット
/// </summary>
public class BlackReportResponsePacket : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;


    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BlackReportResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.result = (ServerApiResult)response.ReadInt();
        
        return true;
	}

    
}

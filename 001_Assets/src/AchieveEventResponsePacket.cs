
/// <summary>
///称号イベントレスポンスパケット
/// </summary>
public class AchieveEventResponsePacket : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AchieveEventResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.result = (ServerApiResult)response.ReadInt();
        return true;
	}

    
}

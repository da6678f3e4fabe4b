
/// <summary>
///対人戦強制開始レスポンスパケット
/// </summary>
public class PvpForceStartResponsePacket : ResponsePacket
{
    /// <summary> クエリが成功したかどうか(エラーコード) </summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpForceStartResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

/// <summary>
///ショップ割引購入レスポンスパケット
/// </summary>
public class ShopCourseAffectResponse : ResponsePacket
{
    public ServerApiResult result;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ShopCourseAffectResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // The response is one int status code, and ReadResponse returns true whatever its value.
        result = (ServerApiResult)response.ReadInt();
        return true;
	}
}

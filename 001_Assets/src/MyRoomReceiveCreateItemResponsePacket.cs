/// <summary>
/// マイルーム：作成物受領レスポンス.
/// </summary>
public class MyRoomReceiveCreateItemResponsePacket : ResponsePacket
{
	private ServerApiResult	result;  //リザルト
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomReceiveCreateItemResponsePacket()
		: base()

	{
	}
	
	///<summary>
	///リザルト取得
	/// </summary>
	public ServerApiResult Result
	{
		get{ return result; }
	}
	
	///<summary>
	///レスポンスパケット読み込み
	/// </summary>
	///<param name="response">
	/// バイナリレスポンスボディ
	/// </param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

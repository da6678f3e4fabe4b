/// <summary>
/// マイルーム：家具好感度登録 レスポンス.
/// </summary>
public class MyRoomRegistCapacityResponsePacket : ResponsePacket
{
	private ServerApiResult	result;  //リザルト
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomRegistCapacityResponsePacket()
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
	///</summary>
	///<param name="response">
	///バイナリレスポンスボディ
	///</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
}

///<summary>
/// マイルーム：家具売却 レスポンス.
/// </summary>
public class MyRoomSellFurniureResponsePacket : ResponsePacket
{
	private ServerApiResult	result;	//リザルト
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomSellFurniureResponsePacket()
		: base()
	{
	}
	
	/// <summary>
	/// リザルト取得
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

/// <summary>
/// マイルーム：ルームオープンレスポンス.
/// </summary>
public class MyRoomOpenRoomResponsePacket : ResponsePacket
{
	private ServerApiResult	result;   	//リザルト
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomOpenRoomResponsePacket()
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
	
    /// <summary>
	/// レスポンスパケット読み込み
	/// </summary>
	/// <param name="response">
	/// バイナリレスポンスボディ
	/// </param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		
		return true;
	}
}

///<summary>
/// マイルーム：タイプ取得 レスポンス.
/// </summary>
public class MyRoomGetSelectableTypeResponsePacket : ResponsePacket
{
	private ServerApiResult	result;  	//リザルト
	private int[]			typeIds;		//取得タイプ配列
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetSelectableTypeResponsePacket()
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
	///取得タイプ配列取得
	///</summary>
	public int[] TypeIds
	{
		get{ return typeIds; }
	}
	
	///<summary>
	///レスポンスパケット読み込み
	///</summary>
	/// <param name="response">
	///バイナリレスポンスボディ
	///</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		
		int myRoomCount; // 取得数
		myRoomCount = response.ReadInt();
		typeIds = new int[myRoomCount];
		for ( int plusNum = 0; plusNum < myRoomCount; ++plusNum)
		{
			typeIds[plusNum] = response.ReadInt();
		}
		return true;
	}
}

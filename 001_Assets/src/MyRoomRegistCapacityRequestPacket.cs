/// <summary>
/// マイルーム：家具好感度登録 リクエスト.
/// </summary>
public class MyRoomRegistCapacityRequestPacket : RequestPacket
{	
	int capacity; 	// 配置家具数
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomRegistCapacityRequestPacket(int capacity)
		: base()
	{
		this.capacity = capacity;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY; }
	}
	
	///	<summary>
	///	リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//配置家具数
		request.WriteInt(capacity);
		
	}
}

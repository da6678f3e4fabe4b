/// <summary>
/// マイルーム：ルームオープン リクエスト.
/// </summary>
public class MyRoomOpenRoomRequestPacket : RequestPacket
{	
	int myroom_type; // マイルームNo
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomOpenRoomRequestPacket(int myroom_type)
		: base()
	{
		this.myroom_type = myroom_type;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_OPEN; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//マイルームNo
		request.WriteInt(myroom_type);
	}
}

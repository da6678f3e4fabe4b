/// <summary>
/// マイルーム：家具チェック リクエスト.
/// </summary>
public class MyRoomGetHouseGarageRequestPacket : RequestPacket
{	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetHouseGarageRequestPacket()
		: base()
	{
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

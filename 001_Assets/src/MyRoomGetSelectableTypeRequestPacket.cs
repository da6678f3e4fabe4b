/// <summary>
/// マイルーム：タイプ取得 リクエスト.
/// </summary>
public class MyRoomGetSelectableTypeRequestPacket : RequestPacket
{	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetSelectableTypeRequestPacket()
		: base()
	{
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_TYPE; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

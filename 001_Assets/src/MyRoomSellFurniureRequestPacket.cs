/// <summary>
/// マイルーム：家具売却 リクエスト.
/// </summary>
public class MyRoomSellFurniureRequestPacket : RequestPacket
{	
	private	long item_unique_no;	// 家具ユニークNo
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomSellFurniureRequestPacket(long item_unique_no)
		: base()
	{
		this.item_unique_no = item_unique_no;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_SELL_FURNITURE; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//家具ユニークNo
		request.WriteLongLong(item_unique_no);
	}
}

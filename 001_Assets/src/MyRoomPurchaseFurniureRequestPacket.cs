///<summary>
/// マイルーム：家具購入 リクエスト.
/// </summary>
public class MyRoomPurchaseFurniureRequestPacket : RequestPacket
{	
	private int product_id;	// プロダクト管理ID
	private int item_count;	// 購入数
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomPurchaseFurniureRequestPacket(int product_id,int item_count)
		: base()
	{
		this.product_id = product_id;
		this.item_count = item_count;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_PURCHASE_FURNITURE; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//プロダクト管理ID
		request.WriteInt(product_id);
		
		//購入数
		request.WriteInt(item_count);
	}
}

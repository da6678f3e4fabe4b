/// <summary>
/// マイルーム：製作機オープン リクエスト.
/// </summary>
public class MyRoomOpenCreateSlotRequestPacket : RequestPacket
{	
	long unique_item_id;	 // ユニークアイテムNo	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomOpenCreateSlotRequestPacket(long unique_item_id)
		: base()
	{
		this.unique_item_id = unique_item_id;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_OPEN_CREATE_SLOT; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//ユニークアイテムNo
		request.WriteLongLong(unique_item_id);
	}
}

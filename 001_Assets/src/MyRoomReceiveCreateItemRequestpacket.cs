/// <summary>
/// マイルーム：作成物受領 リクエスト.
/// </summary>
public class MyRoomReceiveCreateItemRequestpacket : RequestPacket
{	
	int create_slot_index; // 作成場所index
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomReceiveCreateItemRequestpacket(int create_slot_index)
		: base()
	{
		this.create_slot_index = create_slot_index;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//作成場所index
		request.WriteInt(create_slot_index);
	}
}

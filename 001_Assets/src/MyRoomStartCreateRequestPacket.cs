/// <summary>
/// マイルーム：作成スタート リクエスト.
/// </summary>
public class MyRoomStartCreateRequestPacket : RequestPacket
{	
	int recipe_id;	// 作成レシピId
	int create_slot_index;	// 製作機No
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomStartCreateRequestPacket(int recipe_id, int create_slot_index)
		: base()
	{
		this.recipe_id = recipe_id;
		this.create_slot_index = create_slot_index;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_START_CREATE; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//作成レシピId
		request.WriteInt(recipe_id);
		
		//作成スロットNo
		request.WriteInt(create_slot_index);
	}
}

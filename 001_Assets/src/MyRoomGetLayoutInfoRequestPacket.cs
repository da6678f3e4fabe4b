/// <summary>
/// マイルーム：部屋情報取得 リクエスト.
/// </summary>
public class MyRoomGetLayoutInfoRequestPacket : RequestPacket
{	
	private int character_no;	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetLayoutInfoRequestPacket(int character_no)
		: base()
	{
		this.character_no = character_no;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//キャラクターNo
		request.WriteInt(character_no);	// キャラクターNo
	}
}

/// <summary>
/// マイルーム：友人除外 リクエスト.
/// </summary>
public class MyRoomRemoveFriendRequestPacket : RequestPacket
{	
	int friend_character_no;	//友人キャラクタNo
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomRemoveFriendRequestPacket(int friend_character_no)
		: base()
	{
		this.friend_character_no = friend_character_no;
	}
	
	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIEND; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">リクエストのバイナリ出力</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//友人キャラクタNo
		request.WriteInt(friend_character_no);
		
	}
}

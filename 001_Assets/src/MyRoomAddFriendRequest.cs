using UnityEngine;

/// <summary>
/// フレンド登録リクエスト.
/// </summary>
public class MyRoomAddFriendRequestPacket : RequestPacket
{
	int friend_character_no;

	public MyRoomAddFriendRequestPacket(int friend_character_no)
	{
		this.friend_character_no	= friend_character_no;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_ADD_FRIEND; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( friend_character_no );
	}
}

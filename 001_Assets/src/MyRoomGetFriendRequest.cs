using UnityEngine;

/// <summary>
/// フレンド取得リクエスト.
/// </summary>
public class MyRoomGetFriendRequestPacket : RequestPacket
{
	public MyRoomGetFriendRequestPacket() {
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_GET_FRIEND; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

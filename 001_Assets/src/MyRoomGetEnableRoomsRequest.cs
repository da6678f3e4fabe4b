using UnityEngine;

/// <summary>
/// 開放したマイルームのあるフレンド取得リクエスト.
/// </summary>
public class MyRoomGetEnableRoomsRequestPacket : RequestPacket
{
	public MyRoomGetEnableRoomsRequestPacket() {
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

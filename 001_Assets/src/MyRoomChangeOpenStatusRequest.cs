using UnityEngine;

/// <summary>
/// フレンドのマイルーム開放ステータス変更リクエスト.
/// </summary>
public class MyRoomChangeOpenStatusRequestPacket : RequestPacket
{
	bool open_flg;

	public MyRoomChangeOpenStatusRequestPacket(bool open_flg)
	{
		this.open_flg	= open_flg;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool( open_flg );
	}
}

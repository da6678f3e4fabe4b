using UnityEngine;

/// <summary>
/// マイルーム入場確認リクエスト.
/// </summary>
public class MyRoomCheckEnterRequestPacket : RequestPacket
{
	int character_no;

	public MyRoomCheckEnterRequestPacket(int character_no)
	{
		this.character_no	= character_no;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( character_no );
	}
}

using UnityEngine;

///<summary>
///マイルーム基本情報取得リクエスト
///</summary>
public class MyRoomGetBaseInfoRequestPacket : RequestPacket
{
	private int character_no;

	public MyRoomGetBaseInfoRequestPacket( int character_no )
	{
		this.character_no = character_no;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_BASE_INFO; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.character_no );
	}
}

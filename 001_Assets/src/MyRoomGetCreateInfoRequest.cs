using UnityEngine;

///<summary>
///マイルーム家具作成情報取得リクエスト
///</summary>
public class MyRoomGetCreateInfoRequestPacket : RequestPacket
{

	public MyRoomGetCreateInfoRequestPacket()
	{

	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
}

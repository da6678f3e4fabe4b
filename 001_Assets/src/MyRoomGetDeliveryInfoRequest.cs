using UnityEngine;

///<summary>
///マイルーム家具作成引渡し情報取得リクエスト
///</summary>
public class MyRoomGetDeliveryInfoRequestPacket : RequestPacket
{
	public MyRoomGetDeliveryInfoRequestPacket()
	{

	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_GET_DELIVERY_INFO; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
}

using UnityEngine;

///<summary>
///マイルーム家具配置終了リクエスト
///</summary>
public class MyRoomFinishLayoutChangeRequestPacket : RequestPacket
{
	public MyRoomFinishLayoutChangeRequestPacket() {
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_FINISH_LAYOUT_CHANGE; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

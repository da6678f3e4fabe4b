using UnityEngine;

/// <summary>
/// マイルームタイプ変更リクエスト.
/// </summary>
public class MyRoomChangeTypeRequestPacket : RequestPacket
{
	int myroomType;

	public MyRoomChangeTypeRequestPacket(int myroomType)
	{
		this.myroomType = myroomType;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( myroomType );
	}
}

/*
 * Sends a request to shorten the build time in one furniture slot: the slot id as an int, the item
 * id as a 64-bit value, then the amount as an int.
 */
using UnityEngine;

///<summary>
///家具製作時間短縮リクエスト
///</summary>
public class MyRoomFurnitureBuildShorteningRequestPacket : RequestPacket
{
	private int slotID;
	private long itemID;
	private int amount;

	public MyRoomFurnitureBuildShorteningRequestPacket( int slotID, long itemID, int amount )
	{
		this.slotID = slotID;
		this.itemID = itemID;
		this.amount = amount;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME; } }
	
	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( slotID );
		request.WriteLongLong( itemID );
		request.WriteInt( amount );
	}
}

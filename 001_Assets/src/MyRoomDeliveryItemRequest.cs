/*
 * Sends the items handed over for a furniture recipe: the recipe id, then an item count, then each
 * MyRoomDeliveryItemInfo as its 64-bit unique id followed by its count.
 */
using UnityEngine;
using System;


///<summary>
///マイルーム家具作成アイテム引渡しリクエスト
///</summary>
public class MyRoomDeliveryItemRequestPacket : RequestPacket
{
	private int recipe_id;
	private MyRoomDeliveryItemInfo[] infos;

	public MyRoomDeliveryItemRequestPacket(int recipe_id, params MyRoomDeliveryItemInfo[] infos)
	{
		this.recipe_id	= recipe_id;
		this.infos		= infos;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_DELIVERY_ITEM; } }
	
	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( this.recipe_id );
		// The count written equals infos.Length, so it matches the number of id/count pairs that
		// follow; a call with no infos sends 0.
		request.WriteInt( this.infos.Length );
		foreach ( MyRoomDeliveryItemInfo info in this.infos) {
			request.WriteLongLong( info.UniqueItemId );
			request.WriteInt( info.Count );
		}
	}
}

public class MyRoomDeliveryItemInfo
{
	private long unique_item_id;
	private int count;

	public MyRoomDeliveryItemInfo(long unique_item_id, int count)
	{
		this.unique_item_id	= unique_item_id;
		this.count			= count;
	}
	/// <summary>
	/// The single-argument form hands over one unit of the item.
	/// </summary>
	public MyRoomDeliveryItemInfo(long unique_item_id)
	{
		this.unique_item_id	= unique_item_id;
		this.count			= 1;
	}

	public long UniqueItemId {
		get {
			return unique_item_id;
		}
	}

	public int Count {
		get {
			return count;
		}
	}
}

/*
 * Sends several items to sell at once: a count, then for each item its 64-bit unique id and an int
 * amount. The ids and amounts come from parallel arrays built by any of three constructors.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 道具まとめ売りパケットリクエストクラス
/// </summary>
public class SellSomeItemsRequestPacket : RequestPacket {
	private int		item_num;		// 売る道具の個数
	private long[]	item_uid;		// 売る道具のユニークID
	private int[]	amount;			// 売る道具の数

	public SellSomeItemsRequestPacket(long[] item_uids, int[] amounts)
	{
		// The caller's arrays are kept by reference, so changes made to them before writing alter
		// what is sent.
		this.item_num = item_uids.Length;
		this.item_uid = item_uids;
		this.amount = amounts;
	}
	public SellSomeItemsRequestPacket(List<long> item_uids, List<int> amounts)
	{
		this.item_num = item_uids.Count;
		// The list forms copy their contents into new arrays through ToArray.
		this.item_uid = item_uids.ToArray();
		this.amount = amounts.ToArray();
	}

	public SellSomeItemsRequestPacket(List<ItemUidAndAmount> item_datas)
	{
		this.item_num = item_datas.Count;
		this.item_uid = new long[item_datas.Count];
		this.amount = new int[item_datas.Count];

		int cnt = 0;
		foreach(ItemUidAndAmount v in item_datas){
			this.item_uid[cnt] = v.itemUid;
			this.amount[cnt] = v.amount;
			cnt++;
		}
	}
	
	// とっととサーバに通知
	public new PacketType packetType
	{
	    get { return PacketType.PACKET_TYPE_SEL_SOME_ITEMS; }
	}
	
	//! SelSomeItems BinaryOutputStream へ Requst Body を書き込み
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( item_num );
		// item_num comes from the id count, so amount must be at least as long or indexing throws;
		// any extra amounts are not sent.
		for( int i=0; i<item_num; i++ ){
			request.WriteLongLong( item_uid[i] );
			request.WriteInt( amount[i] );
		}
	}	
}

/// <summary>
/// 売る道具の情報
/// </summary>
public struct ItemUidAndAmount{
	public readonly long	itemUid;
	public readonly int		amount;

	public ItemUidAndAmount( long itemUid ,int amount ){
		this.itemUid = itemUid;
		this.amount = amount;
	}
}

/*
 * Builds one creation request that carries several crafting entries for the same recipe and mode.
 * The constructor fixes recipe_no and npc_mode, each Add call appends one entry, and
 * WriteRequestBody sends a header and then every entry in insertion order. Entries must be added
 * before the packet is written, because the count is read from reqList at write time.
 */
using System;
using System.Collections.Generic;

public class CreatinListRequest : RequestPacket
{
	public CreatinListRequest(CreatinListRequest.CreationMode npc_mode, int recipe_no)
	{
		this.reqList = new List<CreatinListRequest.CreatinRequestList>();
		this.recipe_no = recipe_no;
		this.npc_mode = npc_mode;
	}

	/// <summary>
	/// Every array must be non-null, since WriteRequestBody reads each Length; pass empty arrays
	/// when there is nothing to send.
	/// </summary>
	public void Add(long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
	{
		CreatinListRequest.CreatinRequestList item;
		item.cost_item_uidS = cost_item_uidS;
		item.spc_cost_itemS = spc_cost_itemS;
		item.ignore_lock = ignore_lock;
		item.rewrite_items = rewrite_items;
		this.reqList.Add(item);
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CREATION_LIST_KBN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		int num;
		// The header is the entry count, recipe_no, then the mode as a byte, where Player is 0 and
		// RecycleSecond is 4.
		request.WriteInt(this.reqList.Count);
		num = this.reqList.Count;
		request.WriteInt(this.recipe_no);
		request.WriteByte((byte)this.npc_mode);
		for (int i = 0; i < num; i++)
		{
			// Array lengths above 255 keep only their low byte: 300 is sent as 44.
			request.WriteByte((byte)this.reqList[i].cost_item_uidS.Length);
			for (int j = 0; j < this.reqList[i].cost_item_uidS.Length; j++)
			{
				request.WriteLongLong(this.reqList[i].cost_item_uidS[j]);
			}
			request.WriteByte((byte)this.reqList[i].spc_cost_itemS.Length);
			for (int k = 0; k < this.reqList[i].spc_cost_itemS.Length; k++)
			{
				request.WriteLongLong(this.reqList[i].spc_cost_itemS[k].item_uid);
				request.WriteShort((short)this.reqList[i].spc_cost_itemS[k].item_amount);
			}
			request.WriteBool(this.reqList[i].ignore_lock);
			request.WriteInt(this.reqList[i].rewrite_items.Length);
			for (int l = 0; l < this.reqList[i].rewrite_items.Length; l++)
			{
				request.WriteInt(this.reqList[i].rewrite_items[l]);
			}
		}
	}

	public int recipe_no;

	public CreatinListRequest.CreationMode npc_mode;

	public List<CreatinListRequest.CreatinRequestList> reqList;

	public enum CreationMode
	{
		Player,
		Npc,
		Evolution,
		Recycle,
		RecycleSecond
	}

	public struct CreatinRequestList
	{
		public long[] cost_item_uidS;

		public MinimumItemInfo[] spc_cost_itemS;

		public bool ignore_lock;

		public int[] rewrite_items;
	}
}

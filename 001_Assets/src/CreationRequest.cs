/// <summary>
/// Sends a single crafting request: recipe_no, the cost item uids with a one-byte count, the mode
/// as a byte, the special cost items as uid and short amount pairs, the lock flag, and
/// rewrite_items with an int count, in that order. Unlike the list variant, the mode comes after
/// the uid list. All three arrays must be non-null because their Length is read, and lengths above
/// 255 keep only their low byte.
/// </summary>
public class CreatinRequest : RequestPacket
{
	public CreatinRequest(CreatinRequest.CreationMode npc_mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
	{
		this.recipe_no = recipe_no;
		this.cost_item_uidS = cost_item_uidS;
		this.npc_mode = npc_mode;
		this.spc_cost_itemS = spc_cost_itemS;
		this.ignore_lock = ignore_lock;
		this.rewrite_items = rewrite_items;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CREATION_KBN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.recipe_no);
		request.WriteByte((byte)this.cost_item_uidS.Length);
		for (int i = 0; i < this.cost_item_uidS.Length; i++)
		{
			request.WriteLongLong(this.cost_item_uidS[i]);
		}
		request.WriteByte((byte)this.npc_mode);
		request.WriteByte((byte)this.spc_cost_itemS.Length);
		for (int j = 0; j < this.spc_cost_itemS.Length; j++)
		{
			request.WriteLongLong(this.spc_cost_itemS[j].item_uid);
			request.WriteShort((short)this.spc_cost_itemS[j].item_amount);
		}
		request.WriteBool(this.ignore_lock);
		request.WriteInt(this.rewrite_items.Length);
		for (int k = 0; k < this.rewrite_items.Length; k++)
		{
			request.WriteInt(this.rewrite_items[k]);
		}
	}

	private int recipe_no;

	private long[] cost_item_uidS;

	private CreatinRequest.CreationMode npc_mode;

	private MinimumItemInfo[] spc_cost_itemS;

	private bool ignore_lock;

	private int[] rewrite_items;

	public enum CreationMode
	{
		Player,
		Npc,
		Evolution,
		Recycle,
		RecycleSecond
	}
}


/// <summary>
/// Builds a request on a target item, naming the target and cost items by 64-bit uid and sending
/// three item lists, each as a one-byte count followed by uid and amount pairs.
/// </summary>
public class BuildArosalRequest : RequestPacket
{
	private long tgt_item_uid;

	private long cost_item_uid;

	private AmountStackInfo[] oab_itemS;

	private AmountStackInfo[] stone_itemS;

	private AmountStackInfo[] spc_itemS;

	public BuildArosalRequest(long tgt_item_uid, long cost_item_uid, AmountStackInfo[] oab_itemS, AmountStackInfo[] stone_itemS, AmountStackInfo[] spc_itemS)
	{
		this.tgt_item_uid = tgt_item_uid;
		this.cost_item_uid = cost_item_uid;
		this.oab_itemS = oab_itemS;
		this.stone_itemS = stone_itemS;
		this.spc_itemS = spc_itemS;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_AROSAL;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(tgt_item_uid);
		request.WriteLongLong(cost_item_uid);
		// The three lists go out in fixed order (oab, stone, spc) and none may be null, since each
		// Length is read unconditionally; an empty array sends only a zero count.
		request.WriteByte(oab_itemS.Length);
		for (int i = 0; i < oab_itemS.Length; i++)
		{
			request.WriteLongLong(oab_itemS[i].item_uid);
			request.WriteShort(oab_itemS[i].item_amount);
		}
		request.WriteByte(stone_itemS.Length);
		for (int j = 0; j < stone_itemS.Length; j++)
		{
			request.WriteLongLong(stone_itemS[j].item_uid);
			request.WriteShort(stone_itemS[j].item_amount);
		}
		request.WriteByte(spc_itemS.Length);
		for (int k = 0; k < spc_itemS.Length; k++)
		{
			request.WriteLongLong(spc_itemS[k].item_uid);
			request.WriteShort(spc_itemS[k].item_amount);
		}
	}
}

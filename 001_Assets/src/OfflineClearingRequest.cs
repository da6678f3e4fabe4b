/// <summary>
/// Serializes the result report of an offline run under PACKET_TYPE_OFFLINE_CLEARING. After
/// player_no, the item count goes as a short, then each item's uid and amount (as a short) in
/// pairs, and only then a second pass writes every item_no in the same order, so the two runs must
/// be read separately. Exactly eight equip uids and the first four avatar uids follow, then hp, sp,
/// cleared, roomMode as a byte, any_master_id and clearTime_ms, and last avatar slots 4 to 6;
/// equip_uidS needs at least eight entries and avatar_uidS at least seven.
/// </summary>
public class OfflineClearingRequest : RequestPacket
{
	private int player_no;

	private int hp;

	private int sp;

	private MinimumItemInfo[] send_itemS;

	private long[] equip_uidS;

	private long[] avatar_uidS;

	private bool cleared;

	private PvpRoomMode roomMode;

	private int any_master_id;

	private int clearTime_ms;

	public OfflineClearingRequest(int player_no, MinimumItemInfo[] send_itemS, long[] equip_uidS, long[] avatar_uidS, int hp, int sp, bool cleared, PvpRoomMode roomMode, int any_master_id, int clearTime_ms)
	{
		this.player_no = player_no;
		this.send_itemS = send_itemS;
		this.equip_uidS = equip_uidS;
		this.avatar_uidS = avatar_uidS;
		this.hp = hp;
		this.sp = sp;
		this.cleared = cleared;
		this.roomMode = roomMode;
		this.any_master_id = any_master_id;
		this.clearTime_ms = clearTime_ms;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_OFFLINE_CLEARING;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(player_no);
		request.WriteShort((short)send_itemS.Length);
		for (int i = 0; i < send_itemS.Length; i++)
		{
			request.WriteLongLong(send_itemS[i].item_uid);
			request.WriteShort((short)send_itemS[i].item_amount);
		}
		for (int j = 0; j < send_itemS.Length; j++)
		{
			request.WriteInt(send_itemS[j].item_no);
		}
		for (int k = 0; k < 8; k++)
		{
			request.WriteLongLong(equip_uidS[k]);
		}
		for (int l = 0; l < 4; l++)
		{
			request.WriteLongLong(avatar_uidS[l]);
		}
		request.WriteInt(hp);
		request.WriteInt(sp);
		request.WriteBool(cleared);
		request.WriteByte((byte)roomMode);
		request.WriteInt(any_master_id);
		request.WriteInt(clearTime_ms);
		request.WriteLongLong(avatar_uidS[4]);
		request.WriteLongLong(avatar_uidS[5]);
		request.WriteLongLong(avatar_uidS[6]);
	}
}

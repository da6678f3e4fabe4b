/// <summary>
/// Sends PACKET_TYPE_WVW_SPECIAL_SUMMON for a control object; the body is three ints in constructor
/// order: wvw_ctrl_object_id, add_crystal, then summon_lv, with no other fields.
/// </summary>
public class WvWSpecialSummonRequest : RequestPacket {
	private int wvw_ctrl_object_id;
	private int add_crystal;
	private int summon_lv;

	public WvWSpecialSummonRequest(int wvw_ctrl_object_id, int add_crystal,
	int summon_lv) {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_crystal = add_crystal;
		this.summon_lv = summon_lv;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_SPECIAL_SUMMON;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(wvw_ctrl_object_id);
		request.WriteInt(add_crystal);
		request.WriteInt(summon_lv);
	}
}

/// <summary>
/// Adds status to a control object under PACKET_TYPE_WVW_OBJECT_ADD_STATUS2. The body is three
/// ints, wvw_ctrl_object_id, add_crystal and add_lv, then add_def_mdef as a bool; compared with
/// WvWObjectAddStatusRequest, it sends crystal and level instead of add_mhp.
/// </summary>
public class WvWObjectAddStatus2Request : RequestPacket {
	private int wvw_ctrl_object_id;
	private int add_crystal;
	private int add_lv;

	private bool add_def_mdef;

	public WvWObjectAddStatus2Request(int wvw_ctrl_object_id, int add_crystal,
	int add_lv, bool add_def_mdef) {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_crystal = add_crystal;
		this.add_lv = add_lv;
		this.add_def_mdef = add_def_mdef;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS2;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(wvw_ctrl_object_id);
		request.WriteInt(add_crystal);
		request.WriteInt(add_lv);
		request.WriteBool(add_def_mdef);
	}
}

/// <summary>
/// Adds status to a control object under PACKET_TYPE_WVW_OBJECT_ADD_STATUS: wvw_ctrl_object_id and
/// add_mhp go as ints, followed by the add_def_mdef bool, exactly in constructor order.
/// </summary>
public class WvWObjectAddStatusRequest : RequestPacket {
	private int wvw_ctrl_object_id;
	private int add_mhp;

	private bool add_def_mdef;

	public WvWObjectAddStatusRequest(int wvw_ctrl_object_id, int add_mhp,
	bool add_def_mdef) {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.add_mhp = add_mhp;
		this.add_def_mdef = add_def_mdef;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(wvw_ctrl_object_id);
		request.WriteInt(add_mhp);
		request.WriteBool(add_def_mdef);
	}
}

/// <summary>
/// Sends PACKET_TYPE_WVW_CHARGE aimed at one control object, whose id wvw_ctrl_object_id forms the
/// entire body as an int.
/// </summary>
public class WvWChargeRequest : RequestPacket {
	private int wvw_ctrl_object_id;

	public WvWChargeRequest(int wvw_ctrl_object_id) {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_CHARGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(wvw_ctrl_object_id);
	}
}

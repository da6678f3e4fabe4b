/// <summary>
/// Heals a control object under PACKET_TYPE_WVW_OBJECT_HEAL; the body is wvw_ctrl_object_id
/// followed by use_crystal, both written as four-byte ints.
/// </summary>
public class WvWObjectHealRequest : RequestPacket {
	private int wvw_ctrl_object_id;

	private int use_crystal;

	public WvWObjectHealRequest(int wvw_ctrl_object_id, int use_crystal) {
		this.wvw_ctrl_object_id = wvw_ctrl_object_id;
		this.use_crystal = use_crystal;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_OBJECT_HEAL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(wvw_ctrl_object_id);
		request.WriteInt(use_crystal);
	}
}

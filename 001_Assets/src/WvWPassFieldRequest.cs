/// <summary>
/// Sends PACKET_TYPE_WVW_PASS_FIELD with an empty body; it carries no fields at all.
/// </summary>
public class WvWPassFieldRequest : RequestPacket {
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_PASS_FIELD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

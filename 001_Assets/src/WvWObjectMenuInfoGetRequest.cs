/// <summary>
/// Sends PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET with an empty body; it carries no fields at all.
/// </summary>
public class WvWObjectMenuInfoGetRequest : RequestPacket {
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

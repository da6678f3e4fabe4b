/// <summary>
/// Sends PACKET_TYPE_WVW_RETURN_LOBBY with an empty body; it carries no fields at all.
/// </summary>
public class WvWReturnLobbyRequest : RequestPacket {
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_RETURN_LOBBY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

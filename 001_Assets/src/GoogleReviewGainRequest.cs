/// <summary>
/// Sends PACKET_TYPE_GOOGLEREVIEW_GAIN with an empty body; it carries no fields at all.
/// </summary>
public class GoogleReviewGainRequest : RequestPacket {
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_GOOGLEREVIEW_GAIN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

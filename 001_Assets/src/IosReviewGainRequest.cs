/// <summary>
/// Sends PACKET_TYPE_IOSREVIEW_GAIN with an empty body; it carries no fields at all.
/// </summary>
public class IosReviewGainRequest : RequestPacket {
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_IOSREVIEW_GAIN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
	}
}

/// <summary>
/// Builds the request for PACKET_TYPE_ACHIEVE_GAIN_ALL, whose whole body is the single to_garage
/// bool given to the constructor.
/// </summary>
public class AchieveGainAllRequest : RequestPacket {
	private bool to_garage;

	public AchieveGainAllRequest(bool to_garage) {
		this.to_garage = to_garage;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteBool(to_garage);
	}
}

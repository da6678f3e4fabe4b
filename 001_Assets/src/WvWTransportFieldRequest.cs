/// <summary>
/// Moves to another field under PACKET_TYPE_WVW_TRANSPORT_FIELD; the body is only
/// transport_field_no, written as one int.
/// </summary>
public class WvWTransportFieldRequest : RequestPacket {
	private int transport_field_no;

	public WvWTransportFieldRequest(int transport_field_no) {
		this.transport_field_no = transport_field_no;
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_WVW_TRANSPORT_FIELD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteInt(transport_field_no);
	}
}

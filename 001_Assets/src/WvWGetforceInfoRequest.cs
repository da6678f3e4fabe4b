/// <summary>
/// Asks for force info. The parameterless constructor stores -1, and any force_no equal to -1
/// leaves the body empty; otherwise force_no is sent as an int.
/// </summary>
public class WvWGetforceInfoRequest : RequestPacket {
	private int force_no;

	public WvWGetforceInfoRequest() {
		force_no = -1;
	}

	public WvWGetforceInfoRequest(int force_no) {
		this.force_no = force_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		if(force_no != -1) {
			request.WriteInt(force_no);
		}
	}
}

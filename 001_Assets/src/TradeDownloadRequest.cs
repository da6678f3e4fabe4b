/// <summary>
/// Downloads a trade under PACKET_TYPE_TRADE_DOWNLOAD: display_no and exchange_no are written as
/// 64-bit values, followed by the to_garage bool, in that order.
/// </summary>
public class TradeDownloadRequest : RequestPacket {
	private long display_no;
	private long exchange_no;
	private bool to_garage;

	public TradeDownloadRequest(long display_no, long exchange_no, bool to_garage) {
		this.display_no = display_no;
		this.exchange_no = exchange_no;
		this.to_garage = to_garage;
	}


	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_TRADE_DOWNLOAD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(display_no);
		request.WriteLongLong(exchange_no);
		request.WriteBool(to_garage);
	}
}

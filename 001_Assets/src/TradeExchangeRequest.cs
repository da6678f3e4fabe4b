/// <summary>
/// Performs a trade exchange under PACKET_TYPE_TRADE_EXCHANGE; the body is display_no and then
/// exchange_no, both written as 64-bit values.
/// </summary>
public class TradeExchangeRequest : RequestPacket {
	private long display_no;
	private long exchange_no;

	public TradeExchangeRequest(long display_no, long exchange_no) {
		this.display_no = display_no;
		this.exchange_no = exchange_no;
	}

	public PacketType packetType
	{
		get {
			return PacketType.PACKET_TYPE_TRADE_EXCHANGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(display_no);
		request.WriteLongLong(exchange_no);
	}
}

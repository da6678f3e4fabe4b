/// <summary>
/// Requests a page of trade displays filtered by ListType, whose values 0 to 4 go out as one byte.
/// The body is type, limit_start as an int, limit_amount cut to one byte (300 would become 44),
/// then the option display number count as a byte and each number. A null option array is replaced
/// by an empty one in the constructor, so the count is then 0.
/// </summary>
public class TradeListRequest : RequestPacket {
	public enum ListType : int {
		OWN			= 0,
		RECENT		= 1,
		FOR_ME		= 2,
		ID			= 3,
		RESPONS_OF	= 4,
	}

	private ListType type;
	private int limit_start;
	private int limit_amount;
	private long[] option_display_noS;

	public TradeListRequest(int limit_start, int limit_amount, ListType type, long[] option_display_noS) {
		this.type = type;
		this.limit_start = limit_start;
		this.limit_amount = limit_amount;
		this.option_display_noS = option_display_noS != null ? option_display_noS : new long[0];
	}

	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteByte((byte)type);
		request.WriteInt(limit_start);
		request.WriteByte((byte)limit_amount);
		
		request.WriteByte((byte)option_display_noS.Length);
		for(int index = 0; index < option_display_noS.Length; index++) {
			request.WriteLongLong(option_display_noS[index]);
		}
	}
}

/// <summary>
/// Builds a PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL request from a SeatNo, a password and a leader
/// character number, with party_type fixed at construction.
/// </summary>
public class PartyTakeupAllChannelRequest : RequestPacket {
	private SeatNo seatNo;
	private string password;
	private	int leader_char_no;	// 参加先パーティのリーダーのコードNo
	private int party_type; // パーティ形式。(0:パーティ/1:オフィシャル)

	public PartyTakeupAllChannelRequest(SeatNo seatNo, string password, int leader_char_no)
	{
		this.seatNo = seatNo;
		this.password = password;
		this.leader_char_no = leader_char_no;
		// No constructor parameter sets party_type, so it is always 0, the value the field comment
		// lists for a regular party.
		party_type = 0;
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The SeatNo is split across two calls, WriteSeatNoLo first and WriteSeatNoHi last, with
		// password, party_type and leader_char_no between them. That order must match the
		// receiving layout.
		request.WriteSeatNoLo( seatNo );
		request.WriteStdString( password, false );
		request.WriteInt( party_type );
		request.WriteInt( leader_char_no );
		request.WriteSeatNoHi( seatNo );
	}
	#endregion RequestPacket 実装
}

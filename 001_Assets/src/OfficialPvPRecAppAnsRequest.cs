/// <summary>
/// 各種大会戦[O]PvP 申請結果受信要求
/// </summary>
public class OfficialPvPRecAppAnsRequest : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Stores the tournament number as given; it is the only state this request holds.
	/// </summary>
	public OfficialPvPRecAppAnsRequest( int tounNo )
	{
		tournamentNo = tounNo;

	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_REC_APP_ANS; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, is the whole PACKET_TYPE_OFFICIAL_PVP_REC_APP_ANS body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// 各種大会戦[O]PvP要求依頼一覧取得要求
/// </summary>
public class OPvPGetCallForJobRequest : RequestPacket {
	public int tournamentNo;
	public OPvPGetCallForJobRequest( int tounNo )
	{
		tournamentNo = tounNo;
	}
	#region RequestPacket 実装
	/// <summary>
	/// Shares PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST with OfficialPvPGetCallForJobListRequest,
	/// which sends an empty body; this request adds the tournament number.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}

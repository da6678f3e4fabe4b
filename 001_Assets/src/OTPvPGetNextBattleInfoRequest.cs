/// <summary>
/// ＯＴＰｖＰの次の対戦の自分のチーム情報要求
/// </summary>
public class OTPvPGetNextBattleInfoRequest : RequestPacket {
	public int tournamentNo;
	public int teamNo;
	/// <summary>
	/// Stores the tournament and team numbers as given, with no validation.
	/// </summary>
	public OTPvPGetNextBattleInfoRequest( int tounNoW, int teamNoW )
	{
		tournamentNo = tounNoW;
		teamNo = teamNoW;
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_O_TPVP_GET_NEXT_BATTTLE_INFO; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is tournamentNo then teamNo, two ints for
		// PACKET_TYPE_O_TPVP_GET_NEXT_BATTTLE_INFO.
		request.WriteInt( tournamentNo );
		request.WriteInt( teamNo );
	}
	#endregion RequestPacket 実装
}

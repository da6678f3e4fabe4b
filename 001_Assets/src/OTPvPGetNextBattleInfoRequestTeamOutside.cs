/// <summary>
/// ＯＴＰｖＰチーム外の対戦情報
/// </summary>
public class OTPvPGetNextBattleInfoRequestTeamOutside : RequestPacket {
	public int tournamentNo;
	/// <summary>
	/// Takes only a tournament number; no team number is stored or sent.
	/// </summary>
	public OTPvPGetNextBattleInfoRequestTeamOutside( int tounNoW )
	{
		tournamentNo = tounNoW;
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OTPVPGET_BATTLEINFO_LIST; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, the tournament number, forms the whole PACKET_TYPE_OTPVPGET_BATTLEINFO_LIST
		// body.
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}

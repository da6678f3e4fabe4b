/// <summary>
/// 介護ＰＶＰ申請結果回答
/// </summary>
public class OPvPAnsAppResultSendRequest : RequestPacket {
	public int ans;				//回答結果 (0/1)
	public int to_char_no;
	public int tournamentNo;
	/// <summary>
	/// The parameters arrive as (charNoW, ansW, tounNo) and are stored in to_char_no, ans and
	/// tournamentNo.
	/// </summary>
	public OPvPAnsAppResultSendRequest( int charNoW, int ansW, int tounNo )
	{
		to_char_no = charNoW;
		ans = ansW;
		tournamentNo = tounNo;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_OFFICIAL_PVP_ANS_APP_RES; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Written as to_char_no, ans, tournamentNo, following the constructor's parameter order
		// rather than the order the fields are declared in.
		request.WriteInt( to_char_no );
		request.WriteInt( ans );
		request.WriteInt( tournamentNo );
	}
	#endregion RequestPacket 実装
}

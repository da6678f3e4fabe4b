/// <summary>
/// 申請結果回答(攻城戦)
/// </summary>
public class SiegeAnsAppResRequest : RequestPacket {
	public int ans;
	public int res_guild_no;
	/// <summary>
	/// The answer comes first and the guild number second, the same order they are written in.
	/// </summary>
	public SiegeAnsAppResRequest( int ansW, int res_guild_noW )
	{
		ans = ansW;
		res_guild_no = res_guild_noW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_ANS_APP_RES; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is ans then res_guild_no, two ints for PACKET_TYPE_SIEGE_ANS_APP_RES.
		request.WriteInt( ans );
		request.WriteInt( res_guild_no );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// 攻城戦・アライアンスメンバーギルド情報取得要求
/// </summary>
public class SiegeGetAllianceGuildRequest : RequestPacket {
	public int alli_no;
	/// <summary>
	/// The argument named guild_noW is stored in alli_no, and that field is what gets written.
	/// </summary>
	public SiegeGetAllianceGuildRequest( int guild_noW )
	{
		alli_no = guild_noW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_GUILD; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, alli_no, is the whole PACKET_TYPE_SIEGE_GET_ALLIANCE_GUILD body.
		request.WriteInt( alli_no );
	}
	#endregion RequestPacket 実装
}

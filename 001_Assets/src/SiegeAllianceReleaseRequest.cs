/// <summary>
/// 攻城戦・アライアンス解散要求(チャットコマンド「/siege_alliance_release」のためアラートなど持たない)
/// </summary>
public class SiegeAllianceReleaseRequest : RequestPacket {
	public int guild_no;
	public int alli_no;
	/// <summary>
	/// Stores the guild and alliance numbers as given, with no validation.
	/// </summary>
	public SiegeAllianceReleaseRequest( int guild_noW, int alli_noW )
	{
		guild_no = guild_noW;
		alli_no = alli_noW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_ALLIANCE_RELEASE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is guild_no then alli_no, two ints for PACKET_TYPE_SIEGE_ALLIANCE_RELEASE.
		request.WriteInt( guild_no );
		request.WriteInt( alli_no );
	}
	#endregion RequestPacket 実装
}

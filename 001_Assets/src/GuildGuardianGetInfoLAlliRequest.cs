/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI whose whole body is one int, the alliance_no
/// passed to the constructor.
/// </summary>
public class GuildGuardianGetInfoLAlliRequest : RequestPacket {

	private int alliance_no;
	public GuildGuardianGetInfoLAlliRequest( int alliance_no )
	{
		this.alliance_no = alliance_no;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( alliance_no );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_GET whose whole body is one int, the guardian_no passed to the
/// constructor.
/// </summary>
public class GuildGuardianGetRequest : RequestPacket {

	private int guardian_no;
	public GuildGuardianGetRequest( int guardian_no )
	{
		this.guardian_no = guardian_no;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( guardian_no );
	}
	#endregion RequestPacket 実装
}

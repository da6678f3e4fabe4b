/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_CHANGE. Its whole body is the uid given to the constructor,
/// written as a long through WriteLongLong.
/// </summary>
public class GuildGuardianChangeRequest : RequestPacket {
	private long uid;
	public GuildGuardianChangeRequest( long uid )
	{
		this.uid = uid;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_CHANGE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( uid );
	}
	#endregion RequestPacket 実装
}

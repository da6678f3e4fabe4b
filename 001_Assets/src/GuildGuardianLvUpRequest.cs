/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_LV_UP. Its only body field is the uid, written as a long
/// through WriteLongLong.
/// </summary>
public class GuildGuardianLvUpRequest : RequestPacket {
	private long uid;
	public GuildGuardianLvUpRequest( long uid )
	{
		this.uid = uid;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_LV_UP; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( uid );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// Requests PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI_ALL with an empty body; no values are stored
/// or written.
/// </summary>
public class GuildGuardianGetInfoLAllAllianceRequest : RequestPacket {
	public GuildGuardianGetInfoLAllAllianceRequest()
	{

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO_L_ALLI_ALL; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
	#endregion RequestPacket 実装
}

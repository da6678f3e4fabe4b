/// <summary>
/// Requests PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO with an empty body; no values are stored
/// or written.
/// </summary>
public class GuildGuardianGetFacilityInfoRequest : RequestPacket {

	public GuildGuardianGetFacilityInfoRequest()
	{

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
	#endregion RequestPacket 実装
}

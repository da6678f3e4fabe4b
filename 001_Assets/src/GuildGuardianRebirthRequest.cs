/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_REBIRTH with the long uid followed by the int obj_id.
/// </summary>
public class GuildGuardianRebirthRequest : RequestPacket {

	private long uid;
	private int obj_id;
	public GuildGuardianRebirthRequest( long uid,int obj_id)
	{
		this.obj_id = obj_id;
		this.uid = uid;
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_REBIRTH; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The constructor assigns the fields in the opposite order; that has no effect, because
		// only this write order defines the layout.
		request.WriteLongLong( uid );
		request.WriteInt( obj_id );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// Builds a PACKET_TYPE_GUILD_GUARDIAN_DELIVE request from three ints that are fixed at
/// construction.
/// </summary>
public class GuildGuardianDeliveRequest : RequestPacket {

	private int item_no;
	private int amout;
	private int guardian_no;

	public GuildGuardianDeliveRequest( int item_no , int amout , int guardian_no )
	{
		this.item_no = item_no;
		this.amout = amout;
		this.guardian_no = guardian_no;
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_DELIVE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( item_no );
		request.WriteInt( amout );
		request.WriteInt( guardian_no );
	}
	#endregion RequestPacket 実装
}

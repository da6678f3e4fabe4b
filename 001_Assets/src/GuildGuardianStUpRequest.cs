/// <summary>
/// Sends PACKET_TYPE_GUILD_GUARDIAN_ST_UP with a long uid followed by six ints in the fixed order
/// mhp, atk, matk, def, mdef, cri.
/// </summary>
public class GuildGuardianStUpRequest : RequestPacket {

	private long uid;
	private int mhp;
	private int atk;
	private int matk;
	private int def;
	private int mdef;
	private int cri;
	public GuildGuardianStUpRequest( long uid, int mhp, int atk, int matk, int def, int mdef, int cri )
	{
		this.uid = uid;
		this.mhp = mhp;
		this.atk = atk;
		this.matk = matk;
		this.def = def;
		this.mdef = mdef;
		this.cri = cri;


	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// This layout matches GuildGuardianStUpConfirmRequest field for field; only the packet
		// type tells the two apart.
		request.WriteLongLong( uid );
		request.WriteInt( mhp );
		request.WriteInt( atk );
		request.WriteInt( matk );
		request.WriteInt( def );
		request.WriteInt( mdef );
		request.WriteInt( cri );
	}
	#endregion RequestPacket 実装
}

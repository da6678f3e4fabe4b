/// <summary>
/// Serializes num item/amount entries, each with a type value, for
/// PACKET_TYPE_GUILD_GUARDIAN_FACILITY_UP. Both constructors copy only the first num entries of the
/// caller's arrays into arrays the request owns, so the caller can change its arrays afterwards
/// without affecting what is sent. Each input array must hold at least num elements or indexing
/// throws, and a negative num makes the array allocation throw.
/// </summary>
public class GuildGuardianFacilityUpRequest : RequestPacket {

	private int num;
	private int[] item_no;
	private int[] amout;
	private int[] type;
	public GuildGuardianFacilityUpRequest( int num, int[] item, int[] amout )
	{
		this.num = num;
		this.item_no = new int[num];
		this.amout = new int[num];
		this.type = new int[num];

		for ( int i = 0; i < num; i++ ) {
			this.item_no[i] = item[i];
			this.amout[i] = amout[i];
		}
		// This overload has no type input, so every type slot is filled with -1.
		for ( int i = 0; i < num; i++ ) {
			this.type[i] = -1;
		}
	}
	public GuildGuardianFacilityUpRequest( int num, int[] item, int[] amout, int[] type)
	{
		this.num = num;
		this.item_no = new int[num];
		this.amout = new int[num];
		this.type = new int[num];

		for ( int i = 0; i < num; i++ ) {
			this.item_no[i] = item[i];
			this.amout[i] = amout[i];
		}
		for ( int i = 0; i < num; i++ ) {
			this.type[i] = type[i];
		}
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_GUILD_GUARDIAN_FACILITY_UP; } }
	/// <summary>
	/// For num = 2 the body is num, item0, amout0, item1, amout1, type0, type1: seven ints, with
	/// the pairs interleaved first and all types after them.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( num );
		for ( int i = 0; i < num; i++ ) {
			request.WriteInt( item_no[i] );
			request.WriteInt( amout[i] );
		}
		for ( int i = 0; i < num; i++ ) {
			request.WriteInt( type[i] );
		}
	}
	#endregion RequestPacket 実装
}

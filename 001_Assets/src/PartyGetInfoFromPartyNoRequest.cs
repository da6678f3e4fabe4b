/// <summary>
/// Sends PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN with the party_no given to the constructor,
/// written as a long via WriteLongLong, as its entire body.
/// </summary>
public class PartyGetInfoFromPartyNoRequest : RequestPacket {
	private long party_no;

	#region public method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="party_no"> パーティ番号 </param>
	public PartyGetInfoFromPartyNoRequest(long party_no)
	{
		this.party_no = party_no;
	}
	#endregion

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( party_no );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// Sends PACKET_TYPE_PARTY_INFO_BY_CHARACTER whose entire body is one int, the characterNumber
/// passed to the constructor.
/// </summary>
public class PartyInfoByCharacterRequest : RequestPacket {
	private int characterNumber; // キャラIDNO

	#region public method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PartyInfoByCharacterRequest(int characterNumber)
	{
		this.characterNumber = characterNumber;
	}
	#endregion

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_INFO_BY_CHARACTER; } }

	public void WriteRequestBody( BinaryOutputStream reqest )
	{
		reqest.WriteInt( characterNumber );
	}
	#endregion RequestPacket 実装
}

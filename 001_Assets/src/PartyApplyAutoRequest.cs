/// <summary>
/// Requests PACKET_TYPE_PARTY_APPLY_AUTO with no parameters and an empty body; the stream argument
/// is left untouched.
/// </summary>
public class PartyApplyAutoRequest : RequestPacket {
	#region public method
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PartyApplyAutoRequest()
	{
	}
	#endregion

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_APPLY_AUTO; } }

	public void WriteRequestBody( BinaryOutputStream reqest )
	{
	}
	#endregion RequestPacket 実装
}

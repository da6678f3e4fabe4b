/// <summary>
/// 申請回答受信要求(攻城戦)
/// </summary>
public class SiegeRecAppAnsRequest : RequestPacket {
	public SiegeRecAppAnsRequest()
	{

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_REC_APP_ANS; } }
	/// <summary>
	/// PACKET_TYPE_SIEGE_REC_APP_ANS is sent with an empty body; nothing is stored or written.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
	#endregion RequestPacket 実装
}

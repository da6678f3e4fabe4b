/// <summary>
/// 攻城戦・アライアンス申請要求
/// </summary>
public class SiegeMakeAllianceRequest : RequestPacket {
	public SiegeMakeAllianceRequest()
	{

	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_MAKE_ALLIANCE; } }

	/// <summary>
	/// PACKET_TYPE_SIEGE_MAKE_ALLIANCE is sent with an empty body; nothing is stored or written.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{

	}
	#endregion RequestPacket 実装
}

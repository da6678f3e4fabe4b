/// <summary>
/// 攻城戦・アライアンス募集要求
/// </summary>
public class SiegeRecuitFlgOnOffRequest : RequestPacket {
	public SiegeRecuitFlgOnOffRequest()
	{

	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_RECRUIT_ON_OFF; } }

	/// <summary>
	/// PACKET_TYPE_SIEGE_RECRUIT_ON_OFF is sent with an empty body, so no on or off value travels
	/// with this request.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{

	}
	#endregion RequestPacket 実装
}

/// <summary>
/// 攻城戦・(自身)アライアンス要求依頼一覧取得リスト
/// </summary>
public class SiegeGetCallForJobListRequest : RequestPacket {
	public SiegeGetCallForJobListRequest()
	{

	}

	#region RequestPacket 実装
	public PacketType packetType { get {  return PacketType.PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST; } }

	/// <summary>
	/// PACKET_TYPE_SIEGE_GET_CALL_FOR_JOB_LIST carries no body. The name-based variant adds a guild
	/// name.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
	#endregion RequestPacket 実装
}

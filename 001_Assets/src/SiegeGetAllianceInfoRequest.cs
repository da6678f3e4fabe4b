/// <summary>
/// 攻城戦・アライアンス情報取得要求
/// </summary>
public class SiegeGetAllianceInfoRequest : RequestPacket {
	public int alli_no;
	/// <summary>
	/// Stores the alliance number as given; it is the only state this request holds.
	/// </summary>
	public SiegeGetAllianceInfoRequest(int alli_noW )
	{
		alli_no = alli_noW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, alli_no, is the whole PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO body.
		request.WriteInt( alli_no );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// 依頼 申請要求
/// </summary>
public class SiegeSendAppRequest : RequestPacket {
	public int alliance_no;
	public SiegeSendAppRequest( int alliance_noW )
	{
		// Stores the alliance number as given; it is the only state this request holds.
		alliance_no = alliance_noW;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_SIEGE_SEND_APP; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// One int, alliance_no, is the whole PACKET_TYPE_SIEGE_SEND_APP body.
		request.WriteInt( alliance_no );
	}
	#endregion RequestPacket 実装
}

/// <summary>
/// Requests PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL. Its body is always the single boolean true,
/// written with WriteBool.
/// </summary>
public class PartyListAcceptAllChannelRequest : RequestPacket {
	public PartyListAcceptAllChannelRequest()
	{
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool( true );
	}
	#endregion RequestPacket 実装
}

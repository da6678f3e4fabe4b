/// <summary>
/// Requests a main tower transport, optionally naming an item to use.
/// </summary>
public class MainTowerTransportRequest : RequestPacket
{
	public MainTowerTransportRequest(int transport_id)
	{
		this.transport_id = transport_id;
		// -1 marks no item: WriteRequestBody then omits the uid and the body is only the transport
		// id, which also happens if -1 is passed explicitly.
		this.item_uid = -1L;
	}

	public MainTowerTransportRequest(int transport_id, long item_uid)
	{
		this.transport_id = transport_id;
		this.item_uid = item_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.transport_id);
		if (this.item_uid != -1L)
		{
			request.WriteLongLong(this.item_uid);
		}
	}

	private int transport_id;

	private long item_uid;
}


/// <summary>
/// Requests a gacha lineup by writing its gacha number as the only body field.
/// </summary>
public class GameGachaListRequest : RequestPacket
{
	private int gacha_no;

	public PacketType packetType => PacketType.PACKET_TYPE_GACHA_LIST_LINEUP;

	public GameGachaListRequest(int gacha_no)
	{
		this.gacha_no = gacha_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(gacha_no);
	}
}

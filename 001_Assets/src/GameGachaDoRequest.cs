
/// <summary>
/// Sends a gacha number and then the do_set flag as the request body.
/// </summary>
public class GameGachaDoRequest : RequestPacket
{
	private int gacha_no;

	private bool do_set;

	public PacketType packetType => PacketType.PACKET_TYPE_GACHA_DO;

	public GameGachaDoRequest(int gacha_no, bool do_set)
	{
		this.gacha_no = gacha_no;
		this.do_set = do_set;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(gacha_no);
		request.WriteBool(do_set);
	}
}

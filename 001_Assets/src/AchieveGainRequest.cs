/// <summary>
/// Claims one achievement reward: the body is achieve_no as an int and then to_garage as a bool, in
/// that order.
/// </summary>
public class AchieveGainRequest : RequestPacket
{
	public AchieveGainRequest(int achieve_no, bool to_garage)
	{
		this.achieve_no = achieve_no;
		this.to_garage = to_garage;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_GAIN;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.achieve_no);
		request.WriteBool(this.to_garage);
	}

	private int achieve_no;

	private bool to_garage;
}

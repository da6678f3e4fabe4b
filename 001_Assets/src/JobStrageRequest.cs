/// <summary>
/// Sends the job strage request; the body stays empty and only the packet type goes out.
/// </summary>
public class JobStrageRequest : RequestPacket
{
	public JobStrageRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_JOB_STRAGE;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/// <summary>
/// Requests a job change; the body is just the job number as an int.
/// </summary>
public class JobChangeRequest : RequestPacket
{
	private int job_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_JOB_CHANGE_KBN;
		}
	}

	public JobChangeRequest(int job_no)
	{
		this.job_no = job_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(job_no);
	}
}

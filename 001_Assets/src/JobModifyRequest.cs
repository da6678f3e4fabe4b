/// <summary>
/// Changes the character's job: job_no goes out as a single byte, so only 0 to 255 survive,
/// followed by master_skillitem_no as an int.
/// </summary>
public class JobModifyRequest : RequestPacket
{
	public JobModifyRequest(int job_no, int master_skillitem_no)
	{
		this.job_no = job_no;
		this.master_skillitem_no = master_skillitem_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_JOB_MODIFY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)this.job_no);
		request.WriteInt(this.master_skillitem_no);
	}

	private int job_no;

	private int master_skillitem_no;
}

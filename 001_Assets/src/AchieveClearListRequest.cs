/// <summary>
/// Asks for the achievement clear list: the body is a false flag followed by target_no, which the
/// parameterless constructor leaves at zero.
/// </summary>
public class AchieveClearListRequest : RequestPacket
{
	public AchieveClearListRequest()
	{
	}

	public AchieveClearListRequest(int target_no)
	{
		this.target_no = target_no;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(false);
		request.WriteInt(this.target_no);
	}

	private int target_no;
}

/// <summary>
/// Sends PACKET_SKILL_STATUS_INFO with an empty body; it carries no fields at all.
/// </summary>
public class SkillAdjustStatusRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_SKILL_STATUS_INFO;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

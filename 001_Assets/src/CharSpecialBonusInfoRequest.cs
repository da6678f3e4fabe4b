/// <summary>
/// Requests special bonus information for the character; the body is empty.
/// </summary>
public class CharSpecialBonusInfoRequest : RequestPacket
{
	public CharSpecialBonusInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_CHR_SPECIAL_BONUS;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

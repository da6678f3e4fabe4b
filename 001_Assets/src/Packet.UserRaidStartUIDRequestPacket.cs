/// <summary>
/// Builds the PACKET_TYPE_USER_RAID_START_UID request, which carries no body.
/// </summary>
public class UserRaidStartUIDRequestPacket : RequestPacket
{
	public UserRaidStartUIDRequestPacket()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_START_UID;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

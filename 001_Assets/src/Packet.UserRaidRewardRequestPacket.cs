/// <summary>
/// Builds the PACKET_TYPE_USER_RAID_REWARD request, whose body is the raid uid from the constructor
/// as a single int.
/// </summary>
public class UserRaidRewardRequestPacket : RequestPacket
{
	public UserRaidRewardRequestPacket(int raid_uid)
	{
		this.raid_uid = raid_uid;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_USER_RAID_REWARD;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.raid_uid);
	}

	private int raid_uid;
}

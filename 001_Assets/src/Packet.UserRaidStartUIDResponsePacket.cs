/// <summary>
/// Reads the raid start reply as an int result and then the raid uid int, which is read even when
/// the result is not OK.
/// </summary>
public class UserRaidStartUIDResponsePacket : ResponsePacket
{
	public UserRaidStartUIDResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.raid_uid = response.ReadInt();
		return true;
	}

	public ServerApiResult result;

	public int raid_uid;
}

/// <summary>
/// Reads the raid-accept reply as one int cast to ServerApiResult and stored publicly.
/// </summary>
public class UserRaidAcceptResponsePacket : ResponsePacket
{
	public UserRaidAcceptResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	public ServerApiResult result;
}

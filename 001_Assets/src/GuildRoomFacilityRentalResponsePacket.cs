
/// <summary>
/// Reads the rental outcome as one int cast to ServerApiResult.
/// </summary>
public class GuildRoomFacilityRentalResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

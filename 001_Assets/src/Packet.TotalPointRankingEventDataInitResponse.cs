/// <summary>
/// Reads the ranking-event init reply as a single int cast to ServerApiResult and stored in result.
/// </summary>
public class TotalPointRankingEventDataInitResponse : ResponsePacket
{
	public TotalPointRankingEventDataInitResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	public ServerApiResult result;
}

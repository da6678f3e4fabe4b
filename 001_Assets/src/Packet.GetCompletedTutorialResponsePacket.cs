/// <summary>
/// Reads the completed-tutorial reply as an int cast to ServerApiResult and then a string read with
/// ReadStdString(false), whatever the result was. Both values are exposed read-only, and
/// ReadResponse always returns true.
/// </summary>
public class GetCompletedTutorialResponsePacket : ResponsePacket
{
	public GetCompletedTutorialResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public string CompletedTutorialTime
	{
		get
		{
			return this.completedTutorialTime;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.completedTutorialTime = response.ReadStdString(false);
		return true;
	}

	private ServerApiResult result;

	private string completedTutorialTime;
}

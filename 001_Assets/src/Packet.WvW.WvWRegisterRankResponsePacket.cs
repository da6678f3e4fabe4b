/// <summary>
/// Reads the rank registration reply as a single int cast to ServerApiResult, exposed through
/// Result.
/// </summary>
public class WvWRegisterRankResponsePacket : ResponsePacket
{
	public WvWRegisterRankResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	private ServerApiResult result;
}

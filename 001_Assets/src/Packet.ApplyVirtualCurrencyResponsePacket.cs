/// <summary>
/// Reads the reply to the apply request as one int cast to ServerApiResult, exposed through Result;
/// nothing else is read.
/// </summary>
public class ApplyVirtualCurrencyResponsePacket : ResponsePacket
{
	public ApplyVirtualCurrencyResponsePacket()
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

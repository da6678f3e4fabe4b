/// <summary>
/// Reads the registered-address reply as an int cast to ServerApiResult, then the address string
/// via ReadStdString(true). The address is read even when the result is not OK, and ReadResponse
/// always returns true.
/// </summary>
public class RegisteredAddressVirtualCurrencyResponsePacket : ResponsePacket
{
	public RegisteredAddressVirtualCurrencyResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public string Address
	{
		get
		{
			return this.address;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.address = response.ReadStdString(true);
		return true;
	}

	private ServerApiResult result;

	private string address;
}

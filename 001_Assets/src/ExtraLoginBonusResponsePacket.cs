
/// <summary>
/// Reads the message string first and then the int result code, matching wire order.
/// </summary>
public class ExtraLoginBonusResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public string message;

	public override bool ReadResponse(BinaryInputStream response)
	{
		message = response.ReadStdString();
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

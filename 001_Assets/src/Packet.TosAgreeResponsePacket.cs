/// <summary>
/// Reads a terms-agreement reply as one int stored in the public result field.
/// </summary>
public class TosAgreeResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public TosAgreeResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

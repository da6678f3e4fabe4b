/// <summary>
/// Accepts a packet but reads nothing, leaving its body unconsumed.
/// </summary>
public class Dummy0x100Response : ResponsePacket
{
	public Dummy0x100Response() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}

}

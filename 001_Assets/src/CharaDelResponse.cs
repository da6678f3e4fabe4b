/// <summary>
/// Reads one response byte and casts it into the PacketResult result field.
/// </summary>
public class CharaDelResponse : ResponsePacket
{
	/// <summary>結果</summary>
	public PacketResult result;
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (PacketResult)response.ReadByte();
		return true;
	}
}

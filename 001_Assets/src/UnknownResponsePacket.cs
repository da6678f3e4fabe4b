/// <summary>
/// Reads the byte count that mStream.available() reports into a throwaway array; nothing is parsed
/// or kept.
/// </summary>
public class UnknownResponsePacket : ResponsePacket
{
	public PacketType packetType;

	// コンストラクタ
	public UnknownResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		byte[] data = new byte[response.mStream.available()];
		response.mStream.read(data, 0, data.Length);
		return true;
	}

}

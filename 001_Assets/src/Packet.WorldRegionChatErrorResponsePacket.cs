/// <summary>
/// Reads a world-region chat error reply as one int stored in result.
/// </summary>
public class WorldRegionChatErrorResponsePacket : ResponsePacket
{
	public WorldRegionChatErrorResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	public ServerApiResult result;
}

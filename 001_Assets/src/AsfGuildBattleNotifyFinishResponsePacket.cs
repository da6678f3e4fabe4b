
/// <summary>
/// Finish notice with no payload; ReadResponse reads nothing and returns true.
/// </summary>
public class AsfGuildBattleNotifyFinishResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}


/// <summary>
/// Start notice with no payload; ReadResponse reads no bytes and returns true.
/// </summary>
public class AsfGuildBattleNotifyStartResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}

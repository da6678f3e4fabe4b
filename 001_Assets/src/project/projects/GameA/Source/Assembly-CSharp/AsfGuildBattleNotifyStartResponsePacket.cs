using ExitGames.Client.Photon;
using serverPacket;

public class AsfGuildBattleNotifyStartResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}

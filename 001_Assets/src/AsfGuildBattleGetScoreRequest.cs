
/// <summary>
/// Guild-battle score request whose body writes nothing, so its packet type alone identifies it.
/// </summary>
public class AsfGuildBattleGetScoreRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE;
		}
	}

	public AsfGuildBattleGetScoreRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

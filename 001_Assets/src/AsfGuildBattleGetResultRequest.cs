
/// <summary>
/// Identifies a guild-battle result request by its packet type alone; WriteRequestBody adds no
/// bytes to the body.
/// </summary>
public class AsfGuildBattleGetResultRequest : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT;
		}
	}

	public AsfGuildBattleGetResultRequest()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

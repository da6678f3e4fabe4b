/*
 * Requests the player's technical battle clear list with an empty body; only the packet type is
 * sent.
 */
using UnityEngine;

public class TechnicalBattleClearListRequestPacket : RequestPacket
{
    public TechnicalBattleClearListRequestPacket() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_CLEAR_LIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

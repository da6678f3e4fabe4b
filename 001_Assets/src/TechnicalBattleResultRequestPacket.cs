/*
 * Builds a request packet whose type is always the technical battle result type.
 */
using UnityEngine;

public class TechnicalBattleResultRequestPacket : RequestPacket
{
    public TechnicalBattleResultRequestPacket() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT; }
	}

	/// <summary>
	/// Writes nothing, so this request's body is empty.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/*
 * Builds a request that carries only its packet type, because WriteRequestBody writes no body at
 * all.
 */
using UnityEngine;

public class PartyGetBonusInfoRequest : RequestPacket
{
	public PartyGetBonusInfoRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PARTY_GET_BONUS_INFO;
		}
	}
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

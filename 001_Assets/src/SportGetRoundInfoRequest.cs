/*
 * Requests the sports' round info with an empty body, identified only by its packet type.
 */
using UnityEngine;

// 라운드 정보
public class SportGetRoundInfoRequest : RequestPacket
{
	public SportGetRoundInfoRequest() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_ROUND_INFO; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

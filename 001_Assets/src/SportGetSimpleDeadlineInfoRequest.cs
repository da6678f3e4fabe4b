/*
 * Requests sport deadline info with an empty body; only the packet type is sent.
 */
using UnityEngine;

// 데드라인 정보
public class SportGetSimpleDeadlineInfoRequest : RequestPacket
{
	public SportGetSimpleDeadlineInfoRequest() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_DEADLINE; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

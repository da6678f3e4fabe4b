/*
 * Requests cancellation of the main-event entry with an empty body; only the packet type is sent.
 */
using UnityEngine;

// 본선 신청 취소
public class SportCancelEntryRequest : RequestPacket
{
	public SportCancelEntryRequest() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_CANCEL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

/*
 * Requests the team info saved at entry time, with an empty body.
 */
using UnityEngine;

// 참가당시 팀원 정보
public class SportGetEntryInfoRequest : RequestPacket
{
	public SportGetEntryInfoRequest() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_ENTRY; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
	}
}

/*
 * Requests the members' answers to an entry invitation for one sport; the body is the sport number
 * as one int.
 */
using UnityEngine;

// 참가신청 응답 조회
public class SportGetMemberWillRequest : RequestPacket
{
	private int SportNo;

	public SportGetMemberWillRequest( int SportNo )
	{
		this.SportNo = SportNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_MEMBER_WILL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( SportNo );
	}
}

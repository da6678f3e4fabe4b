/*
 * Requests the list of teams in one sport; the body is the sport number given at construction,
 * written as one int.
 */
using UnityEngine;

// 팀 리스트 가져오기
public class SportGetTeamListRequest : RequestPacket
{
	private int SportNo = 0;

	public SportGetTeamListRequest( int SportNo )
	{
		this.SportNo = SportNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_TEAM; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( SportNo );
	}
}

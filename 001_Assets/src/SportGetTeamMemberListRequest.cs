/*
 * Requests the member list of one team; the body is the team number, written as one int.
 */
using UnityEngine;

// 팀원 리스트 가져오기
public class SportGetTeamMemberListRequest : RequestPacket
{
	private int TeamNo;

	public SportGetTeamMemberListRequest( int TeamNo )
	{
		this.TeamNo = TeamNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_GET_TEAM_MEMBER; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( TeamNo );
	}
}

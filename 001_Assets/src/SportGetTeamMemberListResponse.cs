/*
 * Reads a team's members: the team number, then a short-prefixed list where each member is a
 * number, a name, a short job and a short level, and a bool main-member flag.
 */
using UnityEngine;

// 팀원 리스트 가져오기
public class SportGetTeamMemberListResponse : ResponsePacket
{
	public int TeamNo;
	public SportDefine.TeamMemberInfo[] TeamMemberS;

	public SportGetTeamMemberListResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		TeamNo = response.ReadInt();
		TeamMemberS = new SportDefine.TeamMemberInfo[response.ReadShort()];
		for( int i = 0; i < TeamMemberS.Length; ++i )
		{
			TeamMemberS[i].PlayerNo = response.ReadInt();
			TeamMemberS[i].Name = response.ReadStdString( false );
			TeamMemberS[i].JobNo = response.ReadShort();
			TeamMemberS[i].Lv = response.ReadShort();
			TeamMemberS[i].IsMainMember = response.ReadBool();
		}

		return true;
	}
}

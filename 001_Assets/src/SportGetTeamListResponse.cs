/*
 * Reads the team list for a sport: the sport number first, then a short-prefixed list of teams.
 * Each team has a number, name, guild, entered sport, and the leader's number, name, job and
 * level.
 */
using UnityEngine;

// 팀 리스트 가져오기
public class SportGetTeamListResponse : ResponsePacket
{
	public int SportNo;
	public SportDefine.SportTeamInfo[] TeamS;

	public SportGetTeamListResponse() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
		SportNo = response.ReadInt();
		TeamS = new SportDefine.SportTeamInfo[response.ReadShort()];
		for( int i = 0; i < TeamS.Length; ++i )
		{
			TeamS[i].TeamNo = response.ReadInt();
			TeamS[i].TeamName = response.ReadStdString( false );
			TeamS[i].GuildNo = response.ReadInt();
			TeamS[i].EntrySportNo = response.ReadInt();
			TeamS[i].LeaderPlayerNo = response.ReadInt();
			TeamS[i].LeaderPlayerName = response.ReadStdString( false );
			TeamS[i].LeaderPlayerJob = response.ReadShort();
			TeamS[i].LeaderPlayerLv = response.ReadShort();
		}

		return true;
	}
}

/*
 * Reads the player's entry record: five ints, the leader's name, a short-prefixed member list, and
 * the team name last. TeamName is empty, not null, until it is read.
 */
using UnityEngine;

// 참가당시 팀원 정보
public class SportGetEntryInfoResponse : ResponsePacket
{
	public int PlayerNo;
	public int HopeSportNo;
	public int EntrySportNo;
	public int ClonePlayerNo;
	public int LeaderPlayerNo;
	public string LeaderPlayerName;
	public SportDefine.TeamMemberInfo[] TeamMemberS;
	public string TeamName = string.Empty;

	public SportGetEntryInfoResponse() { }

	public bool ExistClone
	{
		// A clone number of zero counts as having no clone.
		get { return ClonePlayerNo != 0; }
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		PlayerNo = response.ReadInt();
		// ClonePlayerNo is read second, before HopeSportNo, unlike the field declarations; the
		// read order follows the stream.
		ClonePlayerNo = response.ReadInt();
		HopeSportNo = response.ReadInt();
		EntrySportNo = response.ReadInt();
		LeaderPlayerNo = response.ReadInt();
		LeaderPlayerName = response.ReadStdString( false );
		TeamMemberS = new SportDefine.TeamMemberInfo[response.ReadShort()];
		for( int i = 0; i < TeamMemberS.Length; ++i )
		{
			TeamMemberS[i].PlayerNo = response.ReadInt();
			TeamMemberS[i].Name = response.ReadStdString( false );
			TeamMemberS[i].JobNo = response.ReadShort();
			TeamMemberS[i].Lv = response.ReadShort();
			TeamMemberS[i].IsMainMember = response.ReadBool();
		}
		TeamName = response.ReadStdString( false );

		return true;
	}
}

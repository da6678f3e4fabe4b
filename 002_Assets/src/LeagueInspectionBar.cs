/*
 * Shows one league inspection entry as a bar with two player rows, each holding a ranking label, a
 * name label and a rank icon. SetInfo keeps the given info for the InspectionInfo getter and fills
 * row one or two from that index of the status array and the room's player list, using defaults
 * where an entry is missing. ResPath builds the resource path from the class name.
 */
using UnityEngine;

public class LeagueInspectionBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_player1RankingLabel;
	[SerializeField]
	UILabel m_player1NameLabel;
	[SerializeField]
	UILabel m_player2RankingLabel;
	[SerializeField]
	UILabel m_player2NameLabel;

	[SerializeField]
	UISprite m_player1RankIconSprite;
	[SerializeField]
	UISprite m_player2RankIconSprite;

	private LeagueUtil.LeagueInspectionInfo m_inspectionInfo;		// 生成時に受け取る

	//==================================================
	// プロパティ
	//==================================================
	public static string ResPath { get { return "ui/League/" + typeof(LeagueInspectionBar).Name; } }

	public LeagueUtil.LeagueInspectionInfo InspectionInfo { get { return m_inspectionInfo; } }

	public void SetInfo(LeagueUtil.LeagueInspectionInfo info)
	{
		m_inspectionInfo = info;

		// Clearing first means a null info leaves no text from an earlier call.
		m_player1RankingLabel.text = string.Empty;
		m_player1NameLabel.text = string.Empty;
		m_player2RankingLabel.text = string.Empty;
		m_player2NameLabel.text = string.Empty;

		if(m_inspectionInfo != null) {
			// ランキング、プレイヤー名
			int total_ranking_rank = -1;
			// Rank defaults to 1 so the icon still gets a value when the status entry is missing.
			int rank = 1;
			string player_name = string.Empty;
			if((m_inspectionInfo.leagueStatusS != null) && (m_inspectionInfo.leagueStatusS.Length > 0) && (m_inspectionInfo.leagueStatusS[0] != null)) {
				total_ranking_rank = m_inspectionInfo.leagueStatusS[0].total_ranking_rank;
				rank = m_inspectionInfo.leagueStatusS[0].rank;
			}
			if(m_inspectionInfo.roomDetailInfo != null) {
				if(m_inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > 0) {
					player_name = m_inspectionInfo.roomDetailInfo.Value.playerInfoS[0].name;
				}
			}
			// A ranking of zero or below, including the -1 default, shows as a dash; a ranking of
			// 12 shows "12".
			m_player1RankingLabel.text = string.Format("{0}", ((total_ranking_rank) <= 0) ? "－" : total_ranking_rank.ToString());
			m_player1NameLabel.text = player_name;
			LeagueUtil.SetRankSprite(m_player1RankIconSprite, rank);

			// Defaults are reset so the second row takes nothing from the first.
			total_ranking_rank = -1;
			rank = 1;
			player_name = string.Empty;
			if((m_inspectionInfo.leagueStatusS != null) && (m_inspectionInfo.leagueStatusS.Length > 1) && (m_inspectionInfo.leagueStatusS[1] != null)) {
				total_ranking_rank = m_inspectionInfo.leagueStatusS[1].total_ranking_rank;
				rank = m_inspectionInfo.leagueStatusS[1].rank;
			}
			if(m_inspectionInfo.roomDetailInfo != null) {
				if(m_inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > 1) {
					player_name = m_inspectionInfo.roomDetailInfo.Value.playerInfoS[1].name;
				}
			}
			m_player2RankingLabel.text = string.Format("{0}", ((total_ranking_rank) <= 0) ? "－" : total_ranking_rank.ToString());
			m_player2NameLabel.text = player_name;
			LeagueUtil.SetRankSprite(m_player2RankIconSprite, rank);
		} else {
			// With no info, only the icons are hidden; the labels were already emptied above.
			m_player1RankIconSprite.enabled = false;
			m_player2RankIconSprite.enabled = false;
		}
	}
}

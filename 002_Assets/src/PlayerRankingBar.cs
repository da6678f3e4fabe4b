/*
 * Displays one row of the PvP ranking list. Assigning RankInfo fills the name, level and point
 * labels from the record, and for league entries blanks the level, shows a league rank icon and
 * reformats the points. Rank is set separately, and SetLabelColor tints the row for the viewer's
 * own entry.
 */
using UnityEngine;

public class PlayerRankingBar : MonoBehaviour
{
	#region Public構造体UI

	[SerializeField] private UILabel rankLabel;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private UILabel pointLabel;
	[SerializeField] private UILabel levelTextLabel;
	[SerializeField] private UISlicedSprite BackSprite;
	[SerializeField] private UISprite LeagueRankSprite;

	#endregion

	/// <summary>
	/// Opaque green, used to mark the viewer's own row.
	/// </summary>
	readonly private Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

	/// <summary>
	/// 取得データ
	/// </summary>
	PvpTotalRanking m_RankInfo;
	public PvpTotalRanking RankInfo
	{
		set
		{
			m_RankInfo = value;

			PlayerNo = m_RankInfo.character_no;
			Name = m_RankInfo.name;
			Level = m_RankInfo.level;
			Point = m_RankInfo.pvp_point;

			// The icon's visibility follows league_response, so an entry without league data hides
			// an icon left over from an earlier record.
			this.LeagueRankSprite.enabled = m_RankInfo.league_response;
			if (m_RankInfo.league_response)
			{
				this.levelTextLabel.text = string.Empty;
				this.levelLabel.text = string.Empty;
				// This overwrites the "nP" text written by Point above, so it must run after that
				// assignment.
				this.LeaguePoint = m_RankInfo.pvp_point;
				LeagueUtil.SetRankSprite(this.LeagueRankSprite, m_RankInfo.league_rank);
			}
		}
		get { return m_RankInfo; }
	}

	// キャラNo
	private int m_PlayerNo;
	public int PlayerNo
	{
		set { m_PlayerNo = value; }
		get { return m_PlayerNo; }
	}

	// 名前
	public string Name
	{
		set { nameLabel.text = value; }
	}

	// 順位
	public int Rank
	{
		set { rankLabel.text = value.ToString(); }
	}

	// LV
	public int Level
	{
		set { levelLabel.text = value.ToString(); }
	}

	// 得点
	public int Point
	{
		// For example, 1500 is shown as "1500P".
		set { pointLabel.text = value.ToString() + "P"; }
	}

	// リーグ適用時
	public int LeaguePoint
	{
		set { this.pointLabel.text = string.Format(StringTable.GetStringTable(5026), value.ToString()); }
	}

	#region public method

	/// <summary>
	///	ラベルカラー
	/// </summary>
	/// <param name="IsOwn"></param>
	public void SetLabelColor(bool IsOwn)
	{
		if (IsOwn)
		{
			//　順位ラベルがある場合のみ順位ラベルも色変更
			if (rankLabel != null)
			{
				rankLabel.color = MY_RANK_COLOR;
			}
			nameLabel.color = MY_RANK_COLOR;
			levelLabel.color = MY_RANK_COLOR;
			pointLabel.color = MY_RANK_COLOR;
			levelTextLabel.color = MY_RANK_COLOR;
		}
		else
		{
			//　順位ラベルがある場合のみ順位ラベルも色変更
			if (rankLabel != null)
			{
				rankLabel.color = Color.white;
			}
			nameLabel.color = Color.white;
			levelLabel.color = Color.white;
			pointLabel.color = Color.white;
			levelTextLabel.color = Color.white;
		}
	}

	#endregion
}

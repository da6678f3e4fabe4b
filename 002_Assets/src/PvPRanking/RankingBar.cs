/*
 * Fills one ranking list row from a BarMetaData object: assigning MetaData casts the value and
 * rewrites every label and the league sprite at once, choosing the layout from ranking_type.
 */
using UnityEngine;

namespace PvPRanking
{
	public class RankingBar : BarBase
	{
		[SerializeField] UILabel m_ranking_label;
		[SerializeField] UILabel m_name_label;
		[SerializeField] UILabel m_level_label;
		[SerializeField] UILabel m_score_label;
		[SerializeField] UISprite m_league_rank_sprite;

		BarMetaData m_meta_data;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// Any object that is not BarMetaData throws here; a null value gets through the
				// cast but then fails on the next line.
				m_meta_data = (BarMetaData)value;

				// A ranking of zero or below shows the no-ranking text instead of a number.
				if (m_meta_data.ranking > 0)
				{
					m_ranking_label.text = m_meta_data.ranking.ToString();
				}
				else
				{
					m_ranking_label.text = StringTable.GetStringTable(StringTable.TableData.RANKING_NONE);
				}

				m_name_label.text = m_meta_data.name;

				m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_LEVEL), m_meta_data.level);

				if(m_meta_data.ranking_type == (int)RankingType.League)
				{
					LeagueUtil.SetRankSprite(m_league_rank_sprite, m_meta_data.league_rank);
					// A league rank of 0 hides the sprite and swaps the score for the no-ranking
					// text, so rank 0 with score 1200 shows no score at all.
					bool is_rank_nothing = (m_meta_data.league_rank == 0);
					m_league_rank_sprite.enabled = !is_rank_nothing;

					if (!is_rank_nothing)
					{
						m_score_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_LEAGUE_SCORE), m_meta_data.score);
					}
					else
					{
						m_score_label.text = StringTable.GetStringTable(StringTable.TableData.RANKING_NONE);
					}
				}
				else
				{
					m_score_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_SCORE), m_meta_data.score);
					m_league_rank_sprite.enabled = false;
				}

				// The level label stays visible only for PvP rows.
				m_level_label.enabled = (m_meta_data.ranking_type == (int)RankingType.PvP);
			}
		}

		public class BarMetaData
		{
			public int ranking;
			public int id;
			public string name;
			public int level;
			public int score;
			public int league_rank;
			public int ranking_type;

			public BarMetaData()
			{
			}

			public BarMetaData(int ranking, int id, string name, int level, int score, int league_rank, int ranking_type)
			{
				this.ranking = ranking;
				this.id = id;
				this.name = name;
				this.level = level;
				this.score = score;
				this.league_rank = league_rank;
				this.ranking_type = ranking_type;
			}
		}
	}
}

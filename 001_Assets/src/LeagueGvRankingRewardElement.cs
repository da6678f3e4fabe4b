/// <summary>
/// Holds one ranking reward row: a rank range, the GP it grants, and a ranking mode byte that
/// stores a nested enum value, which ToString casts back to print by name.
/// </summary>
public class LeagueGvRankingRewardElement
{
	public byte ranking_mode;		// ランキング
	public int reward_min_rank;		// リワード条件順位(下限)
	public int reward_max_rank;		// リワード条件順位(上限)
	public int reward_gain_gp;		// リワード：獲得GP

	public LeagueGvRankingRewardElement()
	{
		// Starts as INVALID (0), so a row that is never filled only matches findArray(0).
		this.ranking_mode = (byte)RANKING_MODE.INVALID;
		this.reward_min_rank = 0;
		this.reward_max_rank = 0;
		this.reward_gain_gp = 0;
	}

	public override string ToString ()
	{
		return string.Format ("ranking_mode:{0} rank:({1}-{2}) gp:{3}\n",
							(RANKING_MODE)this.ranking_mode,
							this.reward_min_rank,
							this.reward_max_rank,
							this.reward_gain_gp);
	}

	public enum RANKING_MODE : byte
	{
		INVALID = 0,	// 無効値
		WEEK,			// 週
		MONTH,			// 月
	};
}

/*
 * Holds one tournament record as read by OfficialPvData. It covers the schedule dates, rule
 * numbers, descriptions, two fixed-size reward tables, the type, the level limits, the shop and
 * the permitted locales. The helpers answer whether a level limit is set, whether the type is a
 * tournament type, and whether the current locale is permitted.
 */
using System;
using System.Diagnostics;

[DebuggerDisplay("Id = {tournament_no}, Name = {tournament_name}")]
public class OfficialPvElement
{
    // トーナメント区分
	public enum TournamentType
	{
		Pvp     =	1,
		Gvg		=   2,
		TPvP	=	3,
		TGvG	=	4,
		Oss = 0,
		OssSpecial = 5,
		Corporation = 6,
		Guild = 7,
		PVP_IND_PRELIMINARY = 8,
		PVP_GDH_IND_QUALIFYING = 9,
		PreliminaryPv = 10,
		PersonalDropIn = 11,
		PersonalExclusive = 12,
		Ogvg = 13,
		DistributionType = 14,
		LARGE = 15,
		SMALL = 16,
		INDIVIDUAL_LARGE = 17,
		INDIVIDUAL_SMALL = 18,
		TOURNAMENT_2BO = 19,
		GUILD_TOURNAMENT_2BO = 20,
		FinalPv = 21,
		OgvgSpecial = 22,
		VsType = 23,
		QualifyingType = 24,
		GUILD_ALL = 25,
		Alliance = 26,
		Legion = 27,
		PVP_IND_QUALIFYING = 28,
		PVP_GDH_IND_FINAL = 29,
		GUILD_PVP = 30,
		PreliminaryGvG = 31,
		FinalGvG = 32,
		Qualifying = 33,
		QualifyingBatting = 34,
		Qualified = 35,
		FinalTourney = 36,
	}

	/// <summary>
	/// One ranking reward row: a rank range, a reward item number and the item count.
	/// </summary>
	public struct RankingReward
	{
		public byte    lank_upper_limit;
		public byte	   lank_lower_limit;
		public int     reward_item_no;
		public byte    reward_item_num;
	};

	/// <summary>
	/// One reward row given once a battle point total is reached.
	/// </summary>
	public struct BattlePointReward
	{
		public int	   need_battle_point;
		public int     reward_item_no;
		public byte    reward_item_num;
	};

	public int      tournament_no;
	public string	tournament_name;
	public DateTime	tournament_start_date;
	public DateTime	tournament_end_date;
	public string	entry_description;
	public DateTime qualifying_start_date;
	public DateTime	qualifying_end_date;
	public int		qualifying_rule_no;
	public string	qualifying_description;
	/// <summary>
	/// Unlike the other dates, this one is read after the reward tables.
	/// </summary>
	public DateTime	finalselection_start_date;					// 選出期間開始日.
	public DateTime	finalselection_end_date;					// 選出期間終了日.
	public int		finalselection_rule_no;
	public string	finalselection_description;

	public short    watch_max_num;	//観戦可能人数
	public RankingReward[]		ranking_rewards;
	public BattlePointReward[]	battle_point_rewards;

	public TournamentType tournament_type;

	public int 		limit_level_lower;
	public int 		limit_level_upper;

	/// <summary>
	/// Stays 0 when the binary has no shop data. GetTournamentsBeingHeld compares it against the
	/// requested shop numbers.
	/// </summary>
	public int 		shopNo;
	public string	permitLangCSV;

	/// <summary>
	/// Both reward arrays get exactly 5 slots, and OfficialPvData.ReadElement takes its read counts
	/// from these lengths. The dates, tournament_type, shopNo and permitLangCSV are left at their
	/// defaults.
	/// </summary>
	public OfficialPvElement()
	{
		tournament_no = 0;
		tournament_name = string.Empty;
		entry_description = string.Empty;
		qualifying_rule_no = 0;
		qualifying_description = string.Empty;
		finalselection_rule_no = 0;
		finalselection_description = string.Empty;
		watch_max_num = 0;
		ranking_rewards = new RankingReward[5];
		battle_point_rewards = new BattlePointReward[5];
		limit_level_lower = 0;
		limit_level_upper = 0;
	}

	//レベル制限を使用しているかどうかを返す
    public bool IsLimitSetting()
	{
		// The limit counts as set only when both bounds are positive. For example, lower 10 with
		// upper 0 returns false.
		if ( limit_level_lower <= 0 || limit_level_upper <= 0)
		{
			return false;
		}

		return true;
	}
	//レベル制限を使用しているかどうかを返す ここまで

	public bool IsTournament
	{
		get
		{
			return GetIsTournament(tournament_type);
		}
	}

	public bool isPermitLocale
	{
		get
		{
			// The check runs again on every access, with no caching.
			return CommonUtilBase.CheckPermitLocale(permitLangCSV);
		}
	}

	static public bool GetIsTournament(OfficialPvElement.TournamentType tournamentType )
	{
		// Only TPvP and TGvG return true. Pvp, Gvg and every other type, including undefined
		// values, return false.
		switch (tournamentType)
		{
		case OfficialPvElement.TournamentType.Pvp:
		case OfficialPvElement.TournamentType.Gvg:
			return false;
		case OfficialPvElement.TournamentType.TPvP:
		case OfficialPvElement.TournamentType.TGvG:
			return true;
		}
		return false;
	}

};

/*
 * Static helpers for the league screens. They read feature switches and tuning values from the
 * global const table, turn integer ranks and rule codes into sprites and text, and map entry error
 * codes to messages. Every const lookup follows the same pattern: Find by key, parse the first
 * entry of value, and fall back to a built-in default when the key is absent. The rank helpers
 * take an integer whose values 1 to 8 line up with LeagueRank from Rank_E to Rank_SSS, with 0 as
 * Rank_None.
 */
using System;
using System.Globalization;
using UnityEngine;

public sealed class LeagueUtil
{
	/// <summary>
	/// リーグランク
	/// </summary>
	public enum LeagueRank
	{
		/// <summary>
		/// Values follow declaration order, so Rank_E is 1 and Rank_SSS is 8, the same numbers that
		/// SetRankSprite and GetRankString switch on.
		/// </summary>
		Rank_None,		// ランクなし
		Rank_E,
		Rank_D,
		Rank_C,
		Rank_B,
		Rank_A,
		Rank_S,
		Rank_SS,
		Rank_SSS
	}

	/// <summary>
	/// ランキング種別
	/// </summary>
	public enum RankingType
	{
		Month	= 1,	// 月間
		Week	= 2,	// 週間
		Total	= 3,	// 累計
		Job		= 4,	// 総合、職業別
	}

	public static bool IsEnableLeagueMode()
	{
		ConstElement	leagueConst		= GlobalResources.instance.constData.Find(GameConstants.USE_LEAGUE_UI);
		// A missing key turns the feature off. A key whose first value is not numeric makes
		// int.Parse throw.
		int				useLeagueUi		= (leagueConst != null) ? int.Parse(leagueConst.value[0]) : 0;
		return (useLeagueUi > 0);
	}

	public static bool IsEnableGvGLeagueMode()
	{
		ConstElement	leagueConst			= GlobalResources.instance.constData.Find(GameConstants.USE_GVG_LEAGUE_UI);
		int				useGvGLeagueUi		= (leagueConst != null) ? int.Parse(leagueConst.value[0]) : 0;
		// The GvG mode needs both its own switch and the general league switch above zero.
		return (useGvGLeagueUi > 0) && IsEnableLeagueMode();
	}

	/// <summary>
	/// 検査UIのフラグ.
	/// </summary>
	public static bool	IsEnableInspectorUI()
	{
		ConstElement	leagueInspectionUI	= GlobalResources.instance.constData.Find(GameConstants.USE_LEAGUE_INSPECTOR_UI);
		int				useInspectionUi		= (leagueInspectionUI != null) ? int.Parse(leagueInspectionUI.value[0]) : 0;
		return (useInspectionUi > 0);
	}

	/// <summary>
	/// スタミナ上限.
	/// </summary>
	public static int	GetStaminaMax()
	{
		ConstElement	staminaMax		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_STAMINA_MAX);
		// Returns the first value parsed as an int, or 5 when the key is absent; the getters below
		// follow the same shape with their own defaults.
		return (staminaMax != null) ? int.Parse(staminaMax.value[0]) : 5;
	}

	/// <summary>
	/// 交換チケット利用上限回数.
	/// </summary>
	public static int	GetUseTicketMax()
	{
		ConstElement	leagueUseTicketMax		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_TICKET_USE_LIMIT);
		return (leagueUseTicketMax != null) ? int.Parse(leagueUseTicketMax.value[0]) : 5;
	}

	/// <summary>
	/// スタミナ回復時間（秒）.
	/// </summary>
	public static int	GetStaminaRecoverTime()
	{
		ConstElement	staminaRecoverTime		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_STAMINA_RECOVER_TIME);
		// The value is in seconds, with 120 used when the key is absent.
		return (staminaRecoverTime != null) ? int.Parse(staminaRecoverTime.value[0]) : 120;
	}

	/// <summary>
	/// スタミナ回復アイテム
	/// </summary>
	public static ItemElement	GetStaminaRecoverItemElement()
	{
		ConstElement	leagueStaminaRecoverItem	= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_STAMINA_RECOVER_ITEM);
		// Only the first value is used, as an item id looked up in the item table. The result is
		// null when the const key is missing; for an unknown id it is whatever itemData.find
		// returns.
		return (leagueStaminaRecoverItem != null) ? GlobalResources.instance.itemData.find(int.Parse(leagueStaminaRecoverItem.value[0])) : null;
	}

	/// <summary>
	/// GVGEntryに必要な条件：ギルドランク
	/// </summary>
	public static int	GetGvNeedGuildRank()
	{
		ConstElement	gvNeedGuildRankConst		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_GV_NEED_GUILD_RANK);
		return (gvNeedGuildRankConst != null) ? int.Parse(gvNeedGuildRankConst.value[0]) : 3;
	}

	/// <summary>
	/// GVGEntryに必要な条件：キャラクタレベル
	/// </summary>
	public static int	GetGvNeedLevel()
	{
		ConstElement	gvNeedLevelConst		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_GV_NEED_CHARACATER_LV);
		return (gvNeedLevelConst != null) ? int.Parse(gvNeedLevelConst.value[0]) : 30;
	}

	/// <summary>
	/// ランキング報酬条件：指定回数.
	/// </summary>
	public static int	GetLeagueRankingRewardNeedCount()
	{
		ConstElement	needCountConst		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT);
		return (needCountConst != null) ? int.Parse(needCountConst.value[0]) : 10;
	}

	/// <summary>
	/// ランキング報酬条件：判定日付.
	/// </summary>
	public static DateTime	GetLeagueRankingRewardNeedCountCheckDate()
	{
		ConstElement	checkDateConst			= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE);
		string			checkDateConstStr		= "2017/06/26 00:00:00";
		// On a development server both the const key and the built-in fallback switch to their
		// debug counterparts.
		if (GameSystemBase.isDevelopServer)
		{
			checkDateConst		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE_DEBUG);
			checkDateConstStr	= "2017/05/29 00:00:00";
		}
		// The text must match yyyy/MM/dd HH:mm:ss exactly, or ParseExact throws FormatException.
		// InvariantCulture keeps parsing independent of the device locale. The result has
		// DateTimeKind.Unspecified, so on its own it is neither UTC nor local time.
		DateTime				checkDateValue		= (checkDateConst != null) ? DateTime.ParseExact(checkDateConst.value[0], "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.ParseExact(checkDateConstStr, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		return checkDateValue;
	}

	/// <summary>
	/// リーグマッチングv2開始日付.
	/// </summary>
	public static DateTime	GetLeagueMatchingV2Date()
	{
		ConstElement	checkDateConst			= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_MATCHING_V2_DATE);
		string			checkDateConstStr		= "2017/12/18 00:00:00";
		if (GameSystemBase.isDevelopServer)
		{
			checkDateConst		= GlobalResources.instance.constData.Find(GameConstants.LEAGUE_MATCHING_V2_DATE_DEBUG);
			checkDateConstStr	= "2017/11/06 00:00:00";
		}
		// Same lookup and parsing as the ranking reward check date, with its own keys.
		DateTime				checkDateValue		= (checkDateConst != null) ? DateTime.ParseExact(checkDateConst.value[0], "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.ParseExact(checkDateConstStr, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		return checkDateValue;
	}

	// ランクによるイメージ画像の指定
	public static void	SetRankSprite(UISprite sprite, int rank)
	{
		// A null sprite is ignored.
		if (sprite != null)
		{
			if (rank == 1)
			{
				sprite.spriteName = "pvp_e";
			}
			else if (rank == 2)
			{
				sprite.spriteName = "pvp_d";
			}
			else if (rank == 3)
			{
				sprite.spriteName = "pvp_c";
			}
			else if (rank == 4)
			{
				sprite.spriteName = "pvp_b";
			}
			else if (rank == 5)
			{
				sprite.spriteName = "pvp_a";
			}
			else if (rank == 6)
			{
				sprite.spriteName = "pvp_s";
			}
			else if (rank == 7)
			{
				sprite.spriteName = "pvp_ss";
			}
			else if (rank == 8)
			{
				sprite.spriteName = "pvp_sss";
			}
			else
			{
				// Any value outside 1 to 8, including 0 and negatives, also gets the lowest-rank
				// sprite. Callers that must show an unranked state hide the sprite themselves.
				sprite.spriteName = "pvp_e";
			}
		}
	}

	/// <summary>
	/// エントリールール
	/// </summary>
	public enum EntryRule
	{
		Invalid				= 0,
		FreeDeathMatch		= 1,
		TeamDeathMatch		= 2,
		GuildDeathMatch		= 3,
		RankMatch			= 4,
		RankPracticeMatch	= 5,
	}

	/// <summary>
	/// エントリールールによる文章取得
	/// </summary>
	public static string	GetEntryRuleString(int entryRule)
	{
		string	ret	= string.Empty;
		switch (entryRule)
		{
			// Only free and team death match have captions; every other rule, including Invalid,
			// yields an empty string.
			case (int)EntryRule.FreeDeathMatch:
				ret	= StringTable.GetStringTable(StringTable.TableData.League2077);
				break;
			case (int)EntryRule.TeamDeathMatch:
				ret	= StringTable.GetStringTable(StringTable.TableData.League2053);
				break;
			default :
				ret	= string.Empty;
				break;
		}
		return ret;
	}

	/// <summary>
	/// ランク文章取得
	/// </summary>
	public static string	GetRankString(int rank)
	{
		string	ret	= string.Empty;
		// The rank caption becomes the prefix; rank 4, for example, gives that caption followed by
		// "B".
		ret	= StringTable.GetStringTable(StringTable.TableData.League5058);
		switch (rank)
		{
			case 1:
				ret += "E";
				break;
			case 2:
				ret += "D";
				break;
			case 3:
				ret += "C";
				break;
			case 4:
				ret += "B";
				break;
			case 5:
				ret += "A";
				break;
			case 6:
			// Ranks 6 through 8 all print as a single "S" here, whereas SetRankSprite gives each
			// of them its own sprite.
			case 7:
			case 8:
				ret += "S";
				break;
			default :
				// An out-of-range rank discards the prefix as well, so the whole result is empty.
				ret	= string.Empty;
				break;
		}
		return ret;
	}

	/// <summary>
	/// リーグエントリー時のエラー文字取得
	/// </summary>
	public static string	GetLeagueEntryErrorMessage(ServerApiResult result)
	{
		// This generic message is returned for any result not matched below.
		string	ret	= StringTable.SystemUI1;

		if (result == ServerApiResult.ENTRY_ERROR_DEATH)
		{
			ret	= StringTable.GetStringTable(StringTable.TableData.League5035);
		}
		else if (result == ServerApiResult.ENTRY_ERROR_DISCONNECT)
		{
			ret	= StringTable.GetStringTable(StringTable.TableData.League5003);
		}
		else if (result == ServerApiResult.ENTRY_ERROR_ALREADY)
		{
			ret	= StringTable.GetStringTable(StringTable.TableData.League5020);
		}
		else if (result == ServerApiResult.ENTRY_ERROR_UPDATE)
		{
			ret	= StringTable.GetStringTable(StringTable.TableData.League5045);
		}

		return ret;
	}

	/// <summary>
	/// リーグ検査情報.
	/// </summary>
	public class LeagueInspectionInfo
	{
		/// <summary>
		/// Holds one room's info together with arrays of league status and result responses. The
		/// detail is a nullable value and stays null until assigned.
		/// </summary>
		public PvpRoomInfo				roomInfo			= default(PvpRoomInfo);		// ルーム情報
		public PvpRoomDetailInfo?		roomDetailInfo		= null;		// ルーム詳細情報
		public LeagueStatusGetResponse[]	leagueStatusS		= null;		// リーグ状態S
		public LeagueResultGetResponse[]	leagueResultS		= null;		// リーグ結果S
	}
}

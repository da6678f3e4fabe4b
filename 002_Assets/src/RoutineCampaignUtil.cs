/*
 * Finds the active routine campaign for quests, technical battles and challenge dungeons, and
 * formats reward values with their campaign bonus in colour markup. A campaign counts only if the
 * element's campaignId is positive, the id resolves in the global campaign data, and the server
 * time lies within the campaign's start and end dates. The value formatters treat each
 * magnification as a total multiplier, and most of them show only the extra part beside the base
 * value. GetCampaignNPCText scans the content an NPC offers and returns the campaign line as soon
 * as one visible item has an active campaign.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Avabel;
using UnityEngine;

public static class RoutineCampaignUtil
{
	/// <summary>
	/// Colour markup prefix put before campaign figures; "[-]" closes the colour.
	/// </summary>
	public const string ROUTINE_CAMPAIGN_COLOR = "[FF8C00]";

    /// <summary>
    /// ギルドキャンペーン文字列
    /// </summary>
    public static string routineCampaignText
    {
        get { return ROUTINE_CAMPAIGN_COLOR + StringTable.GetStringTable(StringTable.TableData.Battle_RoutineCampaign) + ("[-]"); }
    }
    
	/// <summary>
	/// ギルドキャンペーン文字列
	/// </summary>
	public static string routineCampaignTextLine
	{
		// Same text as routineCampaignText plus a line break; GetCampaignNPCText returns this
		// form.
		get { return ROUTINE_CAMPAIGN_COLOR + StringTable.GetStringTable(StringTable.TableData.Battle_RoutineCampaign) + ("[-]\n"); }
	}

	/// <summary>
	/// クエストにアクティブなキャンペーンが入っているかどうか
	/// </summary>
	public static RoutineCampaignElement FindActiveCampaign(QuestElement element)
	{
		if(element == null) {
			return null;
		}
		
		// An id of 0 or less means the element has no campaign, so no lookup is made; a null
		// result is rejected by IsActiveCampaign.
		RoutineCampaignElement campaign_element = (element.campaignId <= 0) ? null : GlobalResources.instance.routineCampaignData.Find(element.campaignId);
		if(!IsActiveCampaign(campaign_element)) {
			return null;
		}
		
		return campaign_element;
	}

	/// <summary>
	/// 技巧にアクティブなキャンペーンが入っているかどうか
	/// </summary>
	public static RoutineCampaignElement FindActiveCampaign(TechnicalBattleElement element)
	{
		if(element == null) {
			return null;
		}
		
		// Same lookup as the quest overload.
		RoutineCampaignElement campaign_element = (element.campaignId <= 0) ? null : GlobalResources.instance.routineCampaignData.Find(element.campaignId);
		if(!IsActiveCampaign(campaign_element)) {
			return null;
		}
		
		return campaign_element;
	}

	/// <summary>
	/// チャレンジダンジョンにアクティブなキャンペーンが入っているかどうか
	/// </summary>
	public static RoutineCampaignElement FindActiveCampaign(ChallengeDungeonElement element)
	{
		if(element == null) {
			return null;
		}
		
		// Same lookup as the quest overload.
		RoutineCampaignElement campaign_element = (element.campaignId <= 0) ? null : GlobalResources.instance.routineCampaignData.Find(element.campaignId);
		if(!IsActiveCampaign(campaign_element)) {
			return null;
		}
		
		return campaign_element;
	}

	
    /// <summary>
    /// アクティブなキャンペーンかどうか
    /// </summary>
    public static bool IsActiveCampaign(RoutineCampaignElement element)
    {
        if(element == null) {
            return false;
        }

		DateTime now_time = SceneManager.serverTimeManager.SeverTime;
		// Both bounds are inclusive, so a campaign is active at exactly its start or end time.
		if(now_time < element.startDate || element.endDate < now_time) {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// 獲得金額取得
    /// </summary>
    public static string GetMoneyValue(int baseVal, int campaignVal, bool moneyAmountColor = false)
    {
        // A zero bonus shows only the base amount; a positive bonus gets a "+", and a negative one
        // shows its own minus sign from formatting.
        if (campaignVal == 0) {
            return CommonUtil.GetTextOfMoneyAmount(baseVal, moneyAmountColor);
        }
        return CommonUtil.GetTextOfMoneyAmount(baseVal, moneyAmountColor)
             + ROUTINE_CAMPAIGN_COLOR + (campaignVal > 0 ? "+" : string.Empty) + campaignVal.ToString("n0") + ("[-]");
    }

	public static string GetEXPValue(int baseVal, int campaignVal)
	{
		if (campaignVal == 0) {
			return baseVal.ToString("n0");
		}
		return baseVal.ToString("n0")
		+ ROUTINE_CAMPAIGN_COLOR + (campaignVal > 0 ? "+" : string.Empty) + campaignVal.ToString("n0") + ("[-]");
	}

	public static string GetEXPValue(int baseVal, RoutineCampaignElement element)
	{
		// The stored multiplier includes the base, so 1 is subtracted to get the extra part: base
		// 150 at 1.5 gives 0.5 × 150 = 75. CeilToInt rounds up, so base 3 at 1.5 gives 2, and a
		// null element gives 0 and a plain number.
		float magnification = (element == null) ? 0 : element.expMagnification - 1;
		int campaignVal = Mathf.CeilToInt(baseVal * magnification);
		return GetEXPValue(baseVal, campaignVal);
	}

	public static string GetJEXPValue(int baseVal, int campaignVal)
	{
		if (campaignVal == 0) {
			return baseVal.ToString("n0");
		}
		return baseVal.ToString("n0")
		+ ROUTINE_CAMPAIGN_COLOR + (campaignVal > 0 ? "+" : string.Empty) + campaignVal.ToString("n0") + ("[-]");
	}

	public static string GetJEXPValue(int baseVal, RoutineCampaignElement element)
	{
		// Same calculation as the EXP overload, using the JEXP multiplier.
		float magnification = (element == null) ? 0 : element.jexpMagnification - 1;
		int campaignVal = Mathf.CeilToInt(baseVal * magnification);
		return GetJEXPValue(baseVal, campaignVal);
	}

	public static string GetMoneyValue(int baseVal, RoutineCampaignElement element, bool moneyAmountColor = false)
	{
		// Same calculation as the EXP overload, using the money multiplier.
		float magnification = (element == null) ? 0 : element.moneyMagnification - 1;
		int campaignVal = Mathf.CeilToInt(baseVal * magnification);
		return GetMoneyValue(baseVal, campaignVal, moneyAmountColor);
	}

	public static string GetDPValue(int baseVal, RoutineCampaignElement element)
	{
		// Unlike the other formatters this shows the multiplied total rounded down, e.g. 100 at
		// 1.5 gives a coloured 150, not +50.
		if (element == null || element.dpMagnification == 1) {
			return baseVal.ToString("n0");
		}

		// クエスト演出は基準値にキャンペーン効果が含まれるので基準値を4で割らない
		int campaignVal = Mathf.FloorToInt((baseVal * element.dpMagnification));
		return ROUTINE_CAMPAIGN_COLOR + campaignVal + "[-]";
	}

	public static string GetDPValueWithArrow(int baseVal, RoutineCampaignElement element)
	{
		if (element == null || element.dpMagnification == 1) {
			return baseVal.ToString("n0");
		}

		// クエスト演出は基準値にキャンペーン効果が含まれるので基準値を4で割らない
		int campaignVal = Mathf.FloorToInt((baseVal * element.dpMagnification));
		// Shows the base, an arrow and the total, e.g. 100 at 1.5 gives 100, then the arrow, then
		// 150.
		return baseVal.ToString("n0") + "[FF8C00]→" + campaignVal;
	}

	public static string GetEXPValue(int minVal, int maxVal, RoutineCampaignElement element)
	{
		if (element == null || element.expMagnification == 1) {
			// With no campaign, or a multiplier of exactly 1, only the base range is shown.
			return minVal.ToString("n0") + "～" + maxVal.ToString("n0");
		}

		// The bonus range goes on the next line after a "+".
		return minVal.ToString("n0") + "～" + maxVal.ToString("n0") + "+\n " + GetMinMaxValue(minVal, maxVal, element.expMagnification);
	}

	public static string GetJEXPValue(int minVal, int maxVal, RoutineCampaignElement element)
	{
		if (element == null || element.jexpMagnification == 1) {
			return minVal.ToString("n0") + "～" + maxVal.ToString("n0");
		}

		return minVal.ToString("n0") + "～" + maxVal.ToString("n0") + "+\n " + GetMinMaxValue(minVal, maxVal, element.jexpMagnification);
	}

	public static string GetMoneyValue(int minVal, int maxVal, RoutineCampaignElement element)
	{
		if (element == null || element.moneyMagnification == 1) {
			return minVal.ToString("n0") + "～" + maxVal.ToString("n0");
		}

		return minVal.ToString("n0") + "～" + maxVal.ToString("n0") + "+\n " + GetMinMaxValue(minVal, maxVal, element.moneyMagnification);
	}

	public static string GetMinMaxValue(int minVal, int maxVal, float magnification)
	{
		// Turns the total multiplier into the extra part; a range of 100 to 200 at 1.5 gives a
		// bonus range of 50 to 100, each rounded up.
		magnification--;
		int magnificationMin = Mathf.CeilToInt(minVal * magnification);
		int magnificationMax = Mathf.CeilToInt(maxVal * magnification);
		return  ROUTINE_CAMPAIGN_COLOR + magnificationMin.ToString("n0") + "～" + magnificationMax.ToString("n0") + "[-]";
	}

	/// <summary>
	/// NPCメニューに表示する、所属キャンペーン
	/// </summary>
	public static string GetCampaignNPCText(NPCElement npcElement)
	{
		// A null NPC, or a type other than the three handled below, yields an empty string.
		if(npcElement == null) {
			return string.Empty;
		}
		
		switch((NPCType)npcElement.npcType)
		{
			case NPCType.Quest:
			{
				DateTime now_time = SceneManager.serverTimeManager.SeverTime;
				// Skips quests without a campaign, world, world boss and guerrilla raid quests,
				// hidden quests, quests not allowed in this locale, quests from other shops and
				// quests outside their display period.
				foreach(var pair in GlobalResources.instance.questData.GetEnumerable())
				{
					QuestElement q = pair.Value;
					if (q.campaignId <= 0) {
						continue;
					}
					if (q.isWorldQuest || q.isWorldBossQuest || q.isGuerrillaRaidQuest) {
						continue;
					}
					if (q.disp_flg == false) {
						continue;
					}

					if (q.isPermitLocale == false) {
						continue;
					}

					if (!QuestUtilBase.isEqualShopNo(q, npcElement.shopNo)) {
						continue;
					}

					// 期間判定
					if (now_time < q.dispStartDate || now_time > q.dispEndDate) {
						continue;
					}

					// 日付設定判定(曜日)
					if (q.isDailyQuest || q.isAccountDailyQuest) {
						// At 02:00 on a Tuesday the weekday tested is Monday; the DayOfWeek cast
						// gives 0 for Sunday through 6 for Saturday.
						DateTime daily_now_time = now_time.AddHours(-4); // 日付判定に4時間戻すを入れる
						if(!q.inDayOfWeek((byte)daily_now_time.DayOfWeek)) {
							continue;
						}
					}

					// 時間判定
					if (q.isTimeLimitSet) {
						// Quests with a time limit must also be inside their start and end times,
						// both inclusive.
						if (now_time < q.startDateTime || q.endDateTime < now_time) {
							continue;
						}
					}

					// アクティブなキャンペーンが含まれているか
					RoutineCampaignElement campaign_element = FindActiveCampaign(q);
					if(campaign_element != null) {
						return routineCampaignTextLine;
					}
				}
				break;
			}
			case NPCType.Dungeon:
			{
				ChallengeDungeonElement[] elements = GlobalResources.instance.challeDungeonData.elements;
				DateTime start_time = new DateTime();
				DateTime end_time = new DateTime();
				bool has_start_time, has_end_time;
				var now = SceneManager.serverTimeManager.SeverTime;

				foreach(var dungeon in elements) {
					if (dungeon.campaignId <= 0) {
						continue;
					}

					// NPCで振り分け + キャンペーンタイトルが入っていればチャレンジダンジョンキャンペーンの対象とする
					// ゲームアラートとは異なり、国によるクエスト表示抑止制御だけ行う
					if (npcElement != null && npcElement.shopNo != 0 && dungeon.shop_no != 0 && !npcElement.ContainShopNo(dungeon.shop_no)) {
						continue;
					}

					if (!dungeon.isPermitLocale) {
						continue;
					}

					// Both flags are reset for each dungeon before its optional times are parsed.
					has_start_time = has_end_time = true;
					if (!string.IsNullOrEmpty(dungeon.start_time)) {
						// A full date with no time of day starts at 0:00; ParseExact throws if the
						// stored text does not match the format.
						String hm = (String.IsNullOrEmpty(dungeon.start_time_hm)) ? "0:00" : dungeon.start_time_hm;
						start_time = DateTime.ParseExact(dungeon.start_time + " " + hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
					} else if (!string.IsNullOrEmpty(dungeon.start_time_hm)) {
						// A time of day with no date is applied to today's server date, so the
						// window repeats each day.
						string start_time_hm = string.Format("{0:0000}/{1}/{2} {3}"
						                                     , now.Year, now.Month, now.Day, dungeon.start_time_hm);
						start_time = DateTime.ParseExact(start_time_hm, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
					} else {
						has_start_time = false;
					}

					// A dungeon that has not opened yet is skipped; a start equal to the current
					// time counts as open.
					if (has_start_time && start_time > now) {
						continue;
					}

					if (!string.IsNullOrEmpty(dungeon.end_time)) {
						String hm = (String.IsNullOrEmpty(dungeon.end_time_hm)) ? "0:00" : dungeon.end_time_hm;
						end_time = DateTime.ParseExact(dungeon.end_time + " " + hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
					} else if (!string.IsNullOrEmpty(dungeon.end_time_hm)) {
						string end_time_hm = string.Format("{0:0000}/{1}/{2} {3}"
						                                   ,now.Year, now.Month, now.Day, dungeon.end_time_hm);
						end_time = DateTime.ParseExact(end_time_hm, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
					} else {
						has_end_time = false;
					}

					// The end is exclusive: a dungeon whose end time equals the current time is
					// skipped.
					if (has_end_time && end_time <= now) {
						continue;
					}

					// アクティブなキャンペーンが含まれているか
					RoutineCampaignElement campaign_element = FindActiveCampaign(dungeon);
					if(campaign_element != null) {
						return routineCampaignTextLine;
					}
				}
				break;
			}
			case NPCType.TechBattle:
			{
				// The list comes from FindAll with the current server time, and only the campaign
				// id and shop filters are applied here.
				List<TechnicalBattleElement> elements = GlobalResources.instance.technicalBattleData.FindAll(SceneManager.serverTimeManager.SeverTime);
				foreach(var technical in elements)
				{
					if (technical.campaignId <= 0) {
						continue;
					}

					if (npcElement != null && npcElement.shopNo != 0 && technical.shop_no != 0 && !npcElement.ContainShopNo(technical.shop_no)) {
						continue;
					}

					// アクティブなキャンペーンが含まれているか
					RoutineCampaignElement campaign_element = FindActiveCampaign(technical);
					if(campaign_element != null) {
						return routineCampaignTextLine;
					}
				}
				break;
			}
		}
		
		// Reached when nothing offered by the NPC has an active campaign.
		return string.Empty;
	}
}

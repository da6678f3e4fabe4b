/*
 * Drives the final-selection menu, reusing the preliminary menu's flow with the final-selection
 * rule. WindowCreate builds the prefab and calls Init, which loads the rule and shows the team's
 * points. InfoUpdate then queries the server time, the remaining attempts, the team's rank and,
 * for guild tournaments, the team info. It may end with a one-time first-final dialog. OnClickTask
 * sends button presses to sub-windows, which either hand a DEF result back to the caller and close
 * this menu, or bring it back into view.
 */
using UnityEngine;
using System;
using System.Collections;

public class OfficialPvFinalSelectionMenuWindow : OfficialPvPreliminaryMenuWindow
{
    /// <summary>
    /// Grey tints applied to the matching button when no attempts remain.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
    readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32(121, 121, 121, 255);

    public static OfficialPvFinalSelectionMenuWindow WindowCreate(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
    {
        OfficialPvFinalSelectionMenuWindow comp = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvFinalSelectionMenuWindow").GetComponent<OfficialPvFinalSelectionMenuWindow>();
        comp.Init(res, teamData, ele);
        return comp;
    }

	protected override void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		base.Init(res, teamData, ele);
		// Replaces the base rule with the final-selection rule of the same tournament.
		PvInSessionRule = GlobalResources.instance.officialPvRuleData.find(PvInSessionEle.finalselection_rule_no);
        // C# evaluates left to right, so numeric score and final_score are added before "BP" is
        // appended: 100 and 50 show "150BP".
        PointLabel.text = myTeamData.score + myTeamData.final_score + "BP";
    }

	protected override IEnumerator InfoUpdate()
	{
        //接続済ダイアログ表示
        CommonUtilBase.CreateConnectDialog();

        bool isFirstFinalFlag = false;
        // DateTime.Now is only a starting value; the callback overwrites it with server time, and
        // t.Value throws if it receives null.
        DateTime nowSrvTime = DateTime.Now;
        yield return OfficialPvMenuManager.GetNowTime((DateTime? t) => {nowSrvTime = t.Value; }, true);
		TimeSpan gameStartTime = TimeSpan.Parse(PvInSessionRule.game_start_time);
		TimeSpan gameEndTime = TimeSpan.Parse(PvInSessionRule.game_end_time);
		// Open when the time of day lies within start and end, inclusive, or when both are equal.
		// With 12:00 to 22:00, 21:30 is open and 23:00 is closed.
		bool isOpen = ((nowSrvTime.TimeOfDay >= gameStartTime && nowSrvTime.TimeOfDay <= gameEndTime) || gameStartTime == gameEndTime);
		if(isOpen)
		{
			MatchingButtonObj.SetActive(true);
			WatchingButtonObj.SetActive(true);
			int remaining = 0;
			// The remaining count and isFirstFinalFlag come from the PvP table for PV tournaments
			// and from the GvG table otherwise; final_flg 0 sets the flag.
			if( PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PreliminaryPv || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.FinalPv )
			{
				yield return CommonApi.OPvPGetAffTable((OPvPGetAffTableData dst) => { remaining = dst.possTimes; isFirstFinalFlag = (dst.final_flg == 0); }, PvInSessionEle.tournament_no);
			}
			else
			{
				yield return CommonApi.OGvGGetAffTable((OGvGGetAffTableData dst) => { remaining = dst.possTimes; isFirstFinalFlag = (dst.final_flg == 0); }, PvInSessionEle.tournament_no);
			}
			RemainingLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_REMAINING_COUNT), remaining);
			// With no attempts left the collider is disabled, so the button cannot be pressed, and
			// it is tinted grey; otherwise both are restored.
			if (remaining <= 0)
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = false;
				MatchingButtonBack.color = OFF_BUTTON_COLOR;
				MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
			}
			else
			{
				MatchingButtonObj.GetComponent<Collider>().enabled = true;
				MatchingButtonBack.color = Color.white;
				MatchingButtonLabel.color = Color.white;
			}
		}
		else
		{
			// Outside hours both buttons are hidden and the label shows the opening hours from the
			// rule.
			MatchingButtonObj.SetActive(false);
			WatchingButtonObj.SetActive(false);
			RemainingLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_OUT_OF_HOURS) + "\n" +
				string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_OPEN_HOURS), PvInSessionRule.game_start_time, PvInSessionRule.game_end_time);
		}

		// 自分の順位をサーバから取得する
		int myRank = 0;
		yield return OfficialPvMenuManager.GetMyTeamRank((int rank) => { myRank = rank; }, myTeamData, true, PvInSessionEle);
		// A rank of 0 or less is shown as "-".
		RankLabel.text = (myRank > 0) ? myRank.ToString() : "-";

		// Guild tournaments refresh the team name, leader and member count from the server.
		if( PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PreliminaryGvG || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.FinalGvG )
		{
			yield return OfficialPvMenuManager.GetGuildTeamInfo((OfficialPvpTeamdata data) =>
			{
                myTeamData = data;
                RightTitleLabel.text = myTeamData.team_name;
                LeaderLabel.text = myTeamData.leader_name;
                MemberLabel.text = myTeamData.member_num.ToString();
			}, myTeamData);
        }

        //接続済ダイアログ表示を削除
        CommonUtilBase.DeleteConnectDialog();

        // The first-final dialog opens only after the connecting dialog is removed; pressing OK
        // reports it with OPvPFinalFirst and ignores the result.
        if (isFirstFinalFlag)
        {
            string title = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_FIRST_TITLE);
            string detail = string.Empty;
            // Only PreliminaryPv gets the PV detail text; every other type gets the GvG text.
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PreliminaryPv) { detail = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_FIRST_PV_DETAIL); }
            else { detail = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_FIRST_GVG_DETAIL); }
            OkWindowExec.Create((bool o_res) =>
            {
                CommonApi.OPvPFinalFirst((ServerApiResult s_res) => { }, PvInSessionEle.tournament_no);
            }, title, detail);
        }
    }

	protected override IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "MatchingButton":	// マッチングを始める
				gameObject.SetActive(false);
				// DEF from the matching window is passed to the caller and closes this menu; any
				// other result shows it again. The watching and team-detail buttons follow the
				// same rule.
				OfficialPvMatchingWindow.Create((GameConstants.WindowResult res) =>
				{
					if (res == GameConstants.WindowResult.DEF)
					{
						result(GameConstants.WindowResult.DEF);
						Destroy(gameObject);
					}
					else
					{
						gameObject.SetActive(true);
					}
				}, PvInSessionEle, PvInSessionRule, myTeamData.team_no, OfficialPvMenuManager.OfficialPvState.FinalSelection);
				break;
			case "WatchingButton":	// 観戦ボタン
				gameObject.SetActive(false);
				OfficialPvWatchingMenuWindow.Create((GameConstants.WindowResult res) =>
				{
					if (res == GameConstants.WindowResult.DEF)
					{
						result(GameConstants.WindowResult.DEF);
						Destroy(gameObject);
					}
					else
					{
						gameObject.SetActive(true);
					}
				}, PvInSessionEle, PvInSessionRule, myTeamData);
				break;
			case "RuleButton":	// ルール案内
				gameObject.SetActive(false);
				// The rule and ranking windows always show this menu again when they close.
				OfficialPvScheduleWindow.Create((GameConstants.WindowResult res) => { gameObject.SetActive(true); }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
				break;
			case "RankingButton":	// ランキング
				gameObject.SetActive(false);
				OfficialPvRankingMenu.Create((GameConstants.WindowResult res) => { gameObject.SetActive(true); }, PvInSessionEle, myTeamData.team_no);
				break;
			case "TeamDetailButton":	// チーム詳細
				gameObject.SetActive(false);
				OfficialPvTeamInfoWindow.Create((GameConstants.WindowResult res) =>
				{
					if (res == GameConstants.WindowResult.DEF)
					{
						result(GameConstants.WindowResult.DEF);
						Destroy(gameObject);
					}
					else
					{
						gameObject.SetActive(true);
					}
				}, myTeamData, PvInSessionEle);
				break;
			case "CloseButton":	// 閉じる
				result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
				break;
			default:	// ここにくる場合は、命名規則とdurableObjectの構成の不具合を直していない場合である
				break;
		}
		// The coroutine finishes one frame after the button is handled.
		yield return null;
	}
}

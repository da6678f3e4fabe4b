/*
 * Builds a paged debug panel for the league feature inside a caller-supplied screen position, and
 * runs server requests from its buttons. OnGUI_Draw draws a row that steps through five pages by
 * `state`, then draws only the buttons of the current page. Some buttons send slash commands as
 * SYSTEM chat through CommonApi.ChatSay, usually followed by a matching read command. Others start
 * the private coroutines below, which wrap CommonApi league calls and post the response fields as
 * ANNOUNCE chat messages. The private counters are edited locally with +/- buttons and are sent
 * only when their "set" button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueDebug : MonoBehaviour
{
    /// <summary>
    /// Index of the page being drawn. It stays in 0..stateMax-1 because the arrow buttons wrap it,
    /// and each value picks one of the `state ==` blocks in OnGUI_Draw.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// Number of pages. It matches the five page blocks (0 through 4), so the header shows "1/5" to
    /// "5/5".
    /// </summary>
    private int stateMax = 5;
    /// <summary>
    /// Pending value for /setLeagueSt. The +/- buttons keep it in 0..LeagueUtil.GetStaminaMax(),
    /// and it is sent only when the set button is clicked.
    /// </summary>
    private int stamina = 5;
    /// <summary>
    /// Pending rank point value, shared by the current-league and previous-league set buttons. The
    /// buttons keep it in -1000..2000.
    /// </summary>
    private int rankPoint = 0;
    /// <summary>
    /// Pending value for /setLeagueItemSt. It is clamped to the same maximum as `stamina`.
    /// </summary>
    private int itemStamina = 5;
    /// <summary>
    /// One shared count used by all six win/loss/draw setters on page 2. It is kept in 0..2000.
    /// </summary>
    private int resultCount = 0;
    /// <summary>
    /// Position in the job list built on page 3. It is re-clamped on every draw because that list
    /// is rebuilt each time.
    /// </summary>
    private int rankingJobIndex = 0;
    /// <summary>
    /// Pending ticket use count for /setLeagueCnt. It is kept in 0..LeagueUtil.GetUseTicketMax().
    /// </summary>
    private int useCount = 0;

    /// <summary>
    /// Draws the panel with immediate-mode GUILayout, so a button's click is handled in the same
    /// call that draws it. `cx` is the horizontal centre, `bw`/`bh` are the button size, `bm` is
    /// the gap between buttons, and `wy` is the top edge. All page counters live in fields, so they
    /// survive between calls.
    /// </summary>
    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        int num = 4;
        // The left edge centres a four-button row with three gaps on `cx`. For example, with
        // bw=100 and bm=10 the row spans 430, so x = cx-215. The area itself is 6 buttons wide and
        // 12 high, which leaves room for wider rows such as the five-button rows.
        Rect pos = new Rect(cx - (bw * num + bm * (num - 1)) / 2f, wy, bw * 6f, bh * 12f);

        GUILayout.BeginArea(pos);
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            state--;
            // Wraps backwards: from page 0, "<" goes to stateMax-1 = 4.
            if (state < 0) state = stateMax - 1;
        }

        // Header label showing the 1-based page number over the total. Clicking it does nothing.
        if (GUILayout.Button(string.Format("リーグ\n{0}/{1}", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
        }

        if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            state++;
            // Wraps forwards: from page 4, ">" returns to 0.
            if (state >= stateMax) state = 0;
        }

        GUILayout.EndHorizontal();

        // Page 0: league data creation and reading, participation stamina, and rank points.
        if (state == 0)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("リーグ用データ\n作成通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // The coroutine is started through CommonUtilBase instead of this component's own
                // StartCoroutine.
                CommonUtilBase.StartCoroutine(Test_LeagueDataInitStart());
            }
            if (GUILayout.Button("リーグ用データ\n取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueStatusGetStart());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("リーグ出場権\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("リーグ出場権\n最終回復時間\n前日指定"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Sends the recovery-time command with the fixed argument 1, then requests the
                // status again so the result appears in chat.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueStHlTime {0}", 1));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("リーグ出場権数\n設定({0})", stamina), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Sends the locally held `stamina`, then re-reads it. Nothing is sent while only
                // the +/- buttons are used.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueSt {0}", stamina));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("出場権数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Mathf.Clamp caps at the current maximum. At the maximum, a further +1 leaves the
                // value unchanged.
                stamina = Mathf.Clamp(stamina + 1, 0, LeagueUtil.GetStaminaMax());
            }
            if (GUILayout.Button(string.Format("出場権数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                stamina = Mathf.Clamp(stamina - 1, 0, LeagueUtil.GetStaminaMax());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("ランクポイント\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueRP");
            }
            if (GUILayout.Button(string.Format("現リーグ\nランクポイント\n設定({0})", rankPoint), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // The current-league and previous-league setters below both send the same
                // `rankPoint`. Each is followed by /getLeagueRP.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueRP {0}", rankPoint));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueRP");
            }
            if (GUILayout.Button(string.Format("前リーグ\nランクポイント\n設定({0})", rankPoint), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLastLeagueRP {0}", rankPoint));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueRP");
            }
            if (GUILayout.Button(string.Format("現リーグ\nランクポイント\n情報削除"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, "/delLeaguePoint");
            }
            if (GUILayout.Button(string.Format("前リーグ\nランクポイント\n情報削除"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, "/delLastLeaguePoint");
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("ランクポイント\n+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Plain Button changes the value once per click. The range allows negative points
                // down to -1000.
                rankPoint = Mathf.Clamp(rankPoint + 1, -1000, 2000);
            }
            if (GUILayout.Button(string.Format("ランクポイント\n-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                rankPoint = Mathf.Clamp(rankPoint - 1, -1000, 2000);
            }
            // RepeatButton returns true on every GUI pass while held, so the value keeps stepping
            // by 1 until released or until it reaches a bound.
            if (GUILayout.RepeatButton(string.Format("ランクポイント\n++"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                rankPoint = Mathf.Clamp(rankPoint + 1, -1000, 2000);
            }
            if (GUILayout.RepeatButton(string.Format("ランクポイント\n--"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                rankPoint = Mathf.Clamp(rankPoint - 1, -1000, 2000);
            }
            GUILayout.EndHorizontal();
        }

        // Page 1: the ticket use count, its reset time, and item-granted stamina.
        if (state == 1)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("出場権チケット\n使用回数回復時間\n前日指定"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Uses the same fixed argument 1 as the stamina recovery command. The follow-up
                // read is /getLeagueSt.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueCntRstTime {0}", 1));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("出場権チケット\n使用回数設定({0})", useCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueCnt {0}", useCount));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("使用回数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // The upper bound comes from LeagueUtil.GetUseTicketMax(), not from the stamina
                // maximum.
                useCount = Mathf.Clamp(useCount + 1, 0, LeagueUtil.GetUseTicketMax());
            }
            if (GUILayout.Button(string.Format("使用回数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                useCount = Mathf.Clamp(useCount - 1, 0, LeagueUtil.GetUseTicketMax());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("アイテムによる\nリーグ出場権数\n設定({0})", itemStamina), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueItemSt {0}", itemStamina));
                CommonApi.ChatSay(ChatType.SYSTEM, "/getLeagueSt");
            }
            if (GUILayout.Button(string.Format("アイテム\n出場権数+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Item stamina shares LeagueUtil.GetStaminaMax() as its upper bound.
                itemStamina = Mathf.Clamp(itemStamina + 1, 0, LeagueUtil.GetStaminaMax());
            }
            if (GUILayout.Button(string.Format("アイテム\n出場権数-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                itemStamina = Mathf.Clamp(itemStamina - 1, 0, LeagueUtil.GetStaminaMax());
            }
            GUILayout.EndHorizontal();
        }

        // Page 2: match entry, cancel, and entry status requests, plus win/loss/draw record
        // setters.
        if (state == 2)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("ランクマッチ\nエントリー通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // The enum chooses the entry rule. Test_LeagueEntryStart passes it to the server
                // call as an int.
                CommonUtilBase.StartCoroutine(Test_LeagueEntryStart(LeagueUtil.EntryRule.RankMatch));
            }
            if (GUILayout.Button("練習ランクマッチ\nエントリー通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueEntryStart(LeagueUtil.EntryRule.RankPracticeMatch));
            }
            if (GUILayout.Button("エントリー\n取り消し通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueEntryCancelStart());
            }
            if (GUILayout.Button("エントリー中\n情報取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueGetMatchingInfoStart());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("戦績\n情報取得", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            if (GUILayout.Button(string.Format("通算戦績\n勝ち数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Each record setter sends its command and then starts Test_LeagueResultGetStart
                // to display the totals. It does not use a chat read command.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueTtlResultW {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            if (GUILayout.Button(string.Format("通算戦績\n負け数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueTtlResultL {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            if (GUILayout.Button(string.Format("通算戦績\n引き分け数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueTtlResultD {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("現リーグ戦績\n勝ち数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // These three setters target the current-season counters, while the three above
                // target lifetime totals. All six send `resultCount`.
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueSeaResultW {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            if (GUILayout.Button(string.Format("現リーグ戦績\n負け数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueSeaResultL {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            if (GUILayout.Button(string.Format("現リーグ戦績\n引き分け数\n設定({0})", resultCount), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/setLeagueSeaResultD {0}", resultCount));
                CommonUtilBase.StartCoroutine(Test_LeagueResultGetStart());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("戦績+1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                resultCount = Mathf.Clamp(resultCount + 1, 0, 2000);
            }
            if (GUILayout.Button(string.Format("戦績-1"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                resultCount = Mathf.Clamp(resultCount - 1, 0, 2000);
            }
            if (GUILayout.RepeatButton(string.Format("戦績++"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                resultCount = Mathf.Clamp(resultCount + 1, 0, 2000);
            }
            if (GUILayout.RepeatButton(string.Format("戦績--"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                resultCount = Mathf.Clamp(resultCount - 1, 0, 2000);
            }
            GUILayout.EndHorizontal();
        }

        // Page 3: ranking requests for the overall ranking and for one selected job, for the
        // current or previous league.
        if (state == 3)
        {
            // The job list is rebuilt from featuresData on every draw of this page.
            List<FeaturesElement> list = new List<FeaturesElement>(GlobalResources.instance.featuresData.GetFirstJobElements(true));
            // Clamping keeps the stored index within the list's last index if the list has become
            // shorter since the last draw.
            rankingJobIndex = Mathf.Clamp(rankingJobIndex, 0, list.Count - 1);
            FeaturesElement element = list[rankingJobIndex];
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("現リーグ総合\nランキング\n取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Total rankings pass 1 as the feature number. Job rankings pass the selected
                // element's id.
                CommonUtilBase.StartCoroutine(Test_LeagueGetPvRankingStart(LeagueUtil.RankingType.Total, false, 1));
            }
            if (GUILayout.Button("前リーグ総合\nランキング\n取得通信", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueGetPvRankingStart(LeagueUtil.RankingType.Total, true, 1));
            }
            if (GUILayout.Button(string.Format("現リーグ職業\nランキング({0})\n取得通信", element.shortname), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueGetPvRankingStart(LeagueUtil.RankingType.Job, false, element.id));
            }
            if (GUILayout.Button(string.Format("前リーグ職業\nランキング({0})\n取得通信", element.shortname), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueGetPvRankingStart(LeagueUtil.RankingType.Job, true, element.id));
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("職業 <"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                // Stepping clamps at the ends instead of wrapping, unlike the page arrows.
                rankingJobIndex = Mathf.Clamp(rankingJobIndex - 1, 0, list.Count - 1);
            }
            if (GUILayout.Button(string.Format("職業 >"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                rankingJobIndex = Mathf.Clamp(rankingJobIndex + 1, 0, list.Count - 1);
            }
            GUILayout.EndHorizontal();
        }

        // Page 4: room listing, the spectate test, and reward send/reset commands.
        if (state == 4)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("部屋リスト\n取得通信"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueListRoomForInspectStart());
            }
            if (GUILayout.Button(string.Format("観戦テスト"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonUtilBase.StartCoroutine(Test_LeagueRoomInspectStart());
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Format("総合ランキング報酬\n送信実行"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/LeagueSendReward"));
            }
            if (GUILayout.Button(string.Format("総合ランキング報酬\n受取リセット"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/LeagueSendRewardReset"));
            }
            if (GUILayout.Button(string.Format("職業別ランキング報酬\n送信実行"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/LeagueSendJobReward"));
            }
            if (GUILayout.Button(string.Format("職業別ランキング報酬\n受取リセット"), GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                CommonApi.ChatSay(ChatType.SYSTEM, string.Format("/LeagueSendJobRewardReset"));
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.EndArea();
    }


    /// <summary>
    /// Each Test_ coroutine follows the same shape: yield the CommonApi coroutine with a callback
    /// that formats the response into one chat line.
    /// </summary>
    private IEnumerator Test_LeagueDataInitStart()
    {
        yield return CommonApi.LeagueDataInitStart((response) => {
            string message = string.Empty;
            message += string.Format("CommonApi.LeagueDataInitStart={0}\n", response.result);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        );
        yield break;
    }

    private IEnumerator Test_LeagueStatusGetStart()
    {
        yield return CommonApi.LeagueStatusGetStart((response) => {
            string message = string.Empty;
            // Casting `rank` to LeagueUtil.LeagueRank makes the message show the enum name instead
            // of the raw number.
            message += string.Format("CommonApi.LeagueStatusGetStart stamina={0} rank={1} rank_point={2} total_rank={3} feature_rank={4}\n", 
                response.stamina, (LeagueUtil.LeagueRank)response.rank, response.rank_point, response.total_ranking_rank, response.feture_ranking_rank);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        );
        yield break;
    }

    private IEnumerator Test_LeagueEntryStart(LeagueUtil.EntryRule entryRule)
    {
        yield return CommonApi.LeagueEntryStart((response) => {
            string message = string.Empty;
            message += string.Format("CommonApi.LeagueEntryStart result={0} waitDuration_sec={1}\n", response.result, response.waitDuration_sec);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        , (int)entryRule);
        yield break;
    }
    private IEnumerator Test_LeagueEntryCancelStart()
    {
        yield return CommonApi.LeagueEntryCancelStart((response) => {
            string message = string.Empty;
            message += string.Format("CommonApi.LeagueEntryCancelStart result={0}\n", response.result);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        );
        yield break;
    }
    private IEnumerator Test_LeagueGetMatchingInfoStart()
    {
        yield return CommonApi.LeagueGetMatchingInfoStart((response) => {
            string message = string.Empty;
            message += string.Format("CommonApi.LeagueGetMatchingInfoStart result={0} waitDuration_sec={1}\n", response.result, response.waitDuration_sec);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        );
        yield break;
    }

    private IEnumerator Test_LeagueResultGetStart()
    {
        yield return CommonApi.LeagueResultGetStart((response) => {
            string message = string.Empty;
            // Prints lifetime totals, then season totals, each as total play count followed by
            // wins, losses and draws.
            message += string.Format("CommonApi.LeagueResultGetStart Total[{0}(W:{1} L:{2} D:{3})] Season[{4}(W:{5} L:{6} D:{7})]\n", 
                response.rankMatchTotalTotalPlay, response.rankMatchTotalWin, response.rankMatchTotalLose, response.rankMatchTotalDraw, 
                response.rankMatchSeasonTotalPlay, response.rankMatchSeasonWin, response.rankMatchSeasonLose, response.rankMatchSeasonDraw);
            Chat.AddMessage("<SYSTEM>", message, ChatType.ANNOUNCE, 0, false, 0);
        }
        );
        yield break;
    }

    /// <summary>
    /// Posts ranking entries in chat in chunks of ten. Nothing beyond the title is built if
    /// `response` is null, and in that case nothing is posted.
    /// </summary>
    private void LogLeaguePvRankingResponse(LeaguePvRankingResponse response, string title)
    {
        string message = string.Empty;
        message += string.Format("{0}\n", title);
        if (response != null)
        {
            bool isLog = false;
            for (int i = 0; i < response.infoS.Length; i++)
            {
                message += string.Format("[chr={0} lv={1} job={2} pt={3} name={4} rank={5}]", response.infoS[i].character_no, response.infoS[i].level, response.infoS[i].job_no, response.infoS[i].pvp_point, response.infoS[i].name, response.infoS[i].league_rank);
                // Posting happens only on the first full chunk (i=9), because at i=19 and later `i
                // <= 10` is false. For 25 entries, entries 1-10 are posted and the rest are
                // dropped after each chunk boundary.
                if ((i + 1) % 10 == 0)
                {
                    if (i <= 10)
                    {
                        isLog = true;
                        Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0, false, 0);
                    }
                    message = string.Empty;
                }
            }
            // With fewer than ten entries no chunk was posted, so the partial text (including the
            // title) is posted here. Once a chunk has gone out, leftovers are not posted.
            if (message != string.Empty && !isLog)
            {
                Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        }
    }

    /// <summary>
    /// `is_last` chooses between the current-league and previous-league endpoints. Both share the
    /// same logger and differ only in the title.
    /// </summary>
    private IEnumerator Test_LeagueGetPvRankingStart(LeagueUtil.RankingType type, bool is_last, int featureNo)
    {
        if (!is_last)
        {
            yield return CommonApi.LeagueGetPvRankingStart((response) =>
            {
                LogLeaguePvRankingResponse(response, "CommonApi.LeagueGetPvRankingStart");
            }
            , type, featureNo);
        }
        else
        {
            yield return CommonApi.LeagueGetLastPvRankingStart((response) =>
            {
                LogLeaguePvRankingResponse(response, "CommonApi.LeagueGetLastPvRankingStart");
            }
            , type, featureNo);
        }
        yield break;
    }

    private IEnumerator Test_LeagueListRoomForInspectStart()
    {
        // Lists spectatable rooms using the same ten-per-chunk posting as
        // LogLeaguePvRankingResponse: only the first ten rooms are shown when there are ten or
        // more.
        yield return CommonApi.LeagueListRoomForInspectStart( (reserve_map_uid, infoS)=>
        {
            string message = string.Empty;
            bool isLog = false;
            for (int i = 0; i < infoS.Length; i++)
            {
                message += string.Format("[uid={0} rule={1} sec={2} wait={3} rest={4} join=({5}/{6}) map={7} team=({8}/{9})]",
                    infoS[i].room_uid,
                    infoS[i].rule,
                    infoS[i].duration_sec,
                    infoS[i].waitTime_sec,
                    infoS[i].rest_time_sec,
                    infoS[i].maximum_join,
                    infoS[i].current_join,
                    infoS[i].map_no,
                    infoS[i].team_amount,
                    infoS[i].team_capacity
                    );
                if ((i + 1) % 10 == 0)
                {
                    if (i <= 10)
                    {
                        isLog = true;
                        Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0, false, 0);
                    }
                    message = string.Empty;
                }
            }
            if (message != string.Empty && !isLog)
            {
                Chat.AddMessage("<SYSTEM>", message + " ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        }
        );
        yield break;
    }

    private IEnumerator Test_LeagueRoomInspectStart()
    {
        // 0 acts as "no room found". The callback overwrites it only when at least one room is
        // listed.
        long roomUID = 0;
        yield return CommonApi.LeagueListRoomForInspectStart((reserve_map_uid, infoS) =>
        {
            if (infoS.Length > 0)
            {
                // Only the first room in the list is tried.
                roomUID = infoS[0].room_uid;
            }
        }
        );

        // This check runs after the list request has finished yielding, so it reads whatever the
        // callback stored.
        if (roomUID > 0)
        {
            PvpRoomDetailInfo? info = null;
            yield return CommonApi.PvpGetRoomDetailStart(
                    (PvpRoomDetailInfo? obj) =>
                    {
                        info = obj;
                    },
                    roomUID);
            // If the detail callback never supplies a value, `info` stays null and nothing
            // happens.
            if (info.HasValue)
            {
                var isClosed = false;
                // Treats the room as closed when finished or when duration plus wait time is 10
                // seconds or less. For example, duration 5 and wait 4 gives 9, which counts as
                // closed, while 8 and 4 gives 12, which does not.
                if (info.Value.finished || 10 >= info.Value.duration_sec + info.Value.waitTime_sec)
                {
                    isClosed = true;
                }
                if (!isClosed)
                {
                    // Copies the current channel field number into LastEnteredFieldNo before
                    // asking to enter the room's map.
                    NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                    CommonApi.PvpEnterMap(roomUID);
                }

            }
        }
        yield break;
    }

}

/*
 * Draws a paged debug panel with Unity's immediate-mode GUILayout for inspecting and changing
 * PvP/GvG points and rankings. Four pages are chosen by state: two edit a local point value and
 * send text commands through CommonApi.ChatSay, one starts coroutines that fetch this-week or
 * last-week rankings, and one only sends reward commands. Fetched rankings go to
 * LogPvRankingResponse, which prints them into chat with Chat.AddMessage. OnGUI_Draw must run
 * inside an OnGUI pass, because GUILayout calls only work there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Keeps only UI state between frames: the page, the two point values being edited, and the
/// selected job index; nothing is sent until a button is pressed.
/// </summary>
public class PvRankingDebug : MonoBehaviour
{
    // アクセス先状態
    int state = 0;
    /// <summary>
    /// Number of pages. The arrow buttons wrap state within 0 to stateMax-1, so a new page needs
    /// this raised and a matching else-if branch in OnGUI_Draw.
    /// </summary>
    int stateMax = 4;

    /// <summary>
    /// Shown on the set button and sent with /setPvPScore; each edit button keeps it between 0 and
    /// 100000. gvgPoint below works the same way for the GvG commands.
    /// </summary>
    int pvpPoint = 0;
    int gvgPoint = 0;
    /// <summary>
    /// Index into the filtered job list on page 2; it is clamped again on each draw before it is
    /// used.
    /// </summary>
    int rankingJobIndex = 0;
    /// <summary>
    /// bw and bh size every button, bm only enters the horizontal offset, cx is the x the area is
    /// centred on and wy its top. Each Begin call here, including those inside the page branches,
    /// has its End in the same branch, so the layout groups stay balanced whichever page is drawn.
    /// </summary>
    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        var lw = 4;
        // Centred on the width of four buttons plus three gaps, though the area is six buttons
        // wide: with bw=100 and bm=10 the span is 4*100+3*10=430, so the area starts at cx-215, is
        // 600 wide and 12*bh tall.
        var area = new Rect(cx - (((bw * lw) + (bm * (lw - 1))) / 2f), wy, bw * 6f, bh * 12f);
        GUILayout.BeginArea(area);

        // 0 PvPポイント
        // 1 GvGポイント
        // 2 ランキング取得アクセス
        // 3 ランキング報酬配布アクセス
        GUILayout.BeginHorizontal();
        // Stepping back from page 0 wraps to stateMax-1, which is 3.
        if (GUILayout.Button("<", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
            this.state--;
            if (this.state < 0) {
                this.state = this.stateMax - 1;
            }
        }
        // Shows the page as 1-based, for example 1/4 on page 0; pressing it does nothing.
        if (GUILayout.Button($"{this.state + 1}/{this.stateMax}", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {

        }
        if (GUILayout.Button(">", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
            this.state++;
            if (this.state >= this.stateMax) {
                this.state = 0;
            }
        }
        GUILayout.EndHorizontal();


        if (this.state == 0) {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"PvPポイント\n情報取得", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, "/getPvPScore", 0);
            }
            // Follows the set with a get, so the score is requested again right after the change.
            if (GUILayout.Button($"PvPポイント\n設定({this.pvpPoint})", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/setPvPScore {this.pvpPoint}", 0);
                CommonApi.ChatSay(ChatType.SYSTEM, "/getPvPScore", 0);
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"PvPポイント\n+1", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                // The clamp makes -1 at 0 stay 0 and +1 at 100000 stay 100000.
                this.pvpPoint = Mathf.Clamp(this.pvpPoint + 1, 0, 100000);
            }
            if (GUILayout.Button($"PvPポイント\n-1", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.pvpPoint = Mathf.Clamp(this.pvpPoint - 1, 0, 100000);
            }

            // RepeatButton returns true on each GUI pass while it is held, so the value changes by
            // one per pass instead of once per click.
            if (GUILayout.RepeatButton($"PvPポイント\n++", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.pvpPoint = Mathf.Clamp(this.pvpPoint + 1, 0, 100000);
            }
            if (GUILayout.RepeatButton($"PvPポイント\n--", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.pvpPoint = Mathf.Clamp(this.pvpPoint - 1, 0, 100000);
            }
            GUILayout.EndHorizontal();


        } else if (this.state == 1) {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"GvGポイント\n情報取得", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, "/getGvGScore", 0);
            }
            if (GUILayout.Button($"GvGポイント\n設定({this.gvgPoint})", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/setGvGScore {this.gvgPoint}", 0);
                CommonApi.ChatSay(ChatType.SYSTEM, "/getGvGScore", 0);
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"GvGポイント\n+1", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.gvgPoint = Mathf.Clamp(this.gvgPoint + 1, 0, 100000);
            }
            if (GUILayout.Button($"GvGポイント\n-1", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.gvgPoint = Mathf.Clamp(this.gvgPoint - 1, 0, 100000);
            }

            if (GUILayout.RepeatButton($"GvGポイント\n++", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.gvgPoint = Mathf.Clamp(this.gvgPoint + 1, 0, 100000);
            }
            if (GUILayout.RepeatButton($"GvGポイント\n--", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                this.gvgPoint = Mathf.Clamp(this.gvgPoint - 1, 0, 100000);
            }
            GUILayout.EndHorizontal();

        } else if (this.state == 2) {

            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"今週PvP総合\nランキング\n取得", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                // Person and Guild rankings are fetched with featureNo 1, and the Feature buttons
                // pass the selected job's id; the bool picks last week when true.
                CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Person, false, 1));
            }
            if (GUILayout.Button($"先週PvP総合\nランキング\n取得", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Person, true, 1));
            }
            GUILayout.EndHorizontal();
            // A new list is built from featureData on every draw, and only entries with jobRank of
            // 1 or less are offered as jobs.
            var featureInfos = new List<FeaturesElement>(GlobalResources.instance.featuresData.elements);
            if (featureInfos != null && featureInfos.Count > 0) {
                var jobList = featureInfos.FindAll(obj => obj.jobRank <= 1);
                // Clamped before indexing, so an index left over from a longer list is pulled back
                // to the last job.
                this.rankingJobIndex = Mathf.Clamp(this.rankingJobIndex, 0, jobList.Count - 1);
                var job = jobList[this.rankingJobIndex];
                GUILayout.BeginHorizontal();
                if (GUILayout.Button($"今週PvP職業\nランキング({job.shortname})\n取得通信", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                    CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Feature, false, job.id));
                }
                if (GUILayout.Button($"先週PvP職業\nランキング({job.shortname})\n取得通信", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                    CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Feature, true, job.id));
                }
                if (GUILayout.Button($"職業 <", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                    // The job arrows stop at both ends instead of wrapping like the page arrows.
                    this.rankingJobIndex = Mathf.Clamp(this.rankingJobIndex - 1, 0, jobList.Count - 1);
                }
                if (GUILayout.Button($"職業 >", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                    this.rankingJobIndex = Mathf.Clamp(this.rankingJobIndex + 1, 0, jobList.Count - 1);
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"今週GvG総合\nランキング\n取得通信", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Guild, false, 1));
            }
            if (GUILayout.Button($"先週GvG総合\nランキング\n取得通信", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Guild, true, 1));
            }
            GUILayout.EndHorizontal();

        } else if (this.state == 3) {
            GUILayout.BeginHorizontal();
            // This page keeps no local state; each button sends one fixed command.
            if (GUILayout.Button($"PvP総合\nランキング報酬\n送信実行", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/PvPSendReward", 0);
            }
            if (GUILayout.Button($"PvP総合\nランキング報酬\n受取リセット", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/PvPSendRewardReset", 0);
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"PvP職業別\nランキング報酬\n送信実行", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/PvPJobSendReward", 0);
            }
            if (GUILayout.Button($"PvP職業別\nランキング報酬\n受取リセット", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/PvPJobSendRewardReset", 0);
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            if (GUILayout.Button($"GvG総合\nランキング報酬\n送信実行", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/GvGSendReward", 0);
            }
            if (GUILayout.Button($"GvG総合\nランキング報酬\n受取リセット", new[] { GUILayout.Width(bw), GUILayout.Height(bh) })) {
                CommonApi.ChatSay(ChatType.SYSTEM, $"/GvGSendRewardReset", 0);
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.EndArea();

    }

    /// <summary>
    /// is_last picks the last-week call instead of the current one, and both callbacks hand the
    /// array to LogPvRankingResponse with a title naming the call and the course.
    /// </summary>
    IEnumerator Test_PvpGetTotalRankingStart(PvpTotalRankingCorse corse, bool is_last, int featureNo)
    {
        if (is_last == false) {
            yield return CommonApi.PvpGetTotalRankingStart((PvpTotalRanking[] infoS) => {
                LogPvRankingResponse(infoS, $"CommonApi.PvpGetTotalRankingStart {corse}");
            }, corse, 0, featureNo);
        } else {
            yield return CommonApi.PvpGetLastWeekTotalRankingStart((PvpTotalRanking[] infoS) => {
                LogPvRankingResponse(infoS, $"CommonApi.PvpGetLastWeekTotalRankingStart {corse}");
            }, corse, 0, featureNo);
        }
    }
    /// <summary>
    /// Posts at most one chat message. With 10 or more entries it posts the title and the first ten
    /// and drops the rest, so 25 entries give entries 0 to 9 only. With fewer than ten it posts the
    /// title and all of them. A null array posts nothing, and an empty array posts the title alone.
    /// </summary>
    static void LogPvRankingResponse(PvpTotalRanking[] infoS, string title){
        string log = string.Empty;
        log += $"{title}\n";
        if (infoS != null) {
            bool isDraw = false;
            for (int i = 0; i < infoS.Length; i++) {
                log += $"[chr={infoS[i].character_no} lv={infoS[i].level} job={infoS[i].job_no} pt={infoS[i].pvp_point} name={infoS[i].name} rank={infoS[i].rankingRank}]";
                // The log is cleared after every tenth entry, but it is only posted when i is 9,
                // because the next boundary, i=19, already fails i <= 10.
                if ((i + 1) % 10 == 0) {
                    if (i <= 10) {
                        isDraw = true;
                        Chat.AddMessage("<SYSTEM>", $"{log} ...", ChatType.ANNOUNCE, 0, false, 0);
                    }
                    log = string.Empty;
                }
            }
            // isDraw stops the leftover entries after the first ten from being posted as a second
            // message.
            if (log != string.Empty && !isDraw) {
                Chat.AddMessage("<SYSTEM>", $"{log} ...", ChatType.ANNOUNCE, 0, false, 0);
            }
        }
    }
}

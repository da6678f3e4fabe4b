/*
 * Decides which official PvP tournament window to show when the player talks to an NPC, and keeps
 * the server time that every state check uses. Create makes one manager object: its Awake stores
 * it in inst, and its init coroutine fetches the server time, finds the tournaments held for the
 * given shop numbers and plays the NPC's message. For a single tournament, init then loads the
 * player's team and picks a window from the state computed by GetOfficialPvState. Each window
 * opened for a single tournament calls Delete when closed, which clears the cached time and
 * destroys the manager. The static helpers fetch team data, rank and guild details through
 * coroutines that report their results via callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public class OfficialPvMenuManager : MonoBehaviour {
    public static OfficialPvMenuManager inst;
    /// <summary>
    /// Cached server time shared by all static methods. It is null until GetNowTime completes and
    /// again after Delete, and while it is null every state lookup returns Non.
    /// </summary>
    private static DateTime? nowTime = null;
    public static DateTime? NowTime
    {
        get{ return nowTime;}
        set { nowTime = value;}
    }

    public enum OfficialPvState
    {
        Non = 1,
        Entry = 2,
        Qualifying = 3,
        FinalSelection = 4,
        End = 5,
    }

    /// <summary>
    /// With update false and a cached time, the callback runs at once and null is returned, which a
    /// caller can still yield on. Otherwise the server time is requested, converted by
    /// GetServerTime, cached and then passed to the callback.
    /// </summary>
    public static Coroutine GetNowTime(System.Action<DateTime?> time, bool update = true)
    {
        if(nowTime != null && update == false)
        {
            time(OfficialPvMenuManager.nowTime);
            return null;
        }

        return CommonApi.GetServerTime(t =>
        {
            nowTime = GetServerTime(t);
            time((DateTime)nowTime);
        });
    }

    [System.Obsolete("<廃止>CommonUtilBase.GetTimeOnLocaleに切り替えて下さい。")]
    public static DateTime GetServerTime(DateTime localTIme)
    {
        // The result comes unchanged from CommonUtilBase.GetTimeOnLocale.
        return CommonUtilBase.GetTimeOnLocale(localTIme);
    }

    /// <summary>
    /// The checks run in a fixed order, and AddDays(1) makes each end date count as a full day.
    /// Example with qualifying on the 1st to 7th, final selection on the 10th to 12th and an
    /// earlier tournament start: at 23:00 on the 7th, an entered team gets Qualifying, while
    /// isEntry false falls through to Entry. On the 11th, either case gets FinalSelection. On the
    /// 8th, the result is End, provided the tournament end date is later.
    /// </summary>
    public static OfficialPvState GetOfficialPvState(OfficialPvElement ele, bool isEntry)
    {
        if (nowTime == null || ele == null)
        {
            return OfficialPvState.Non;
        }
        DateTime time = (DateTime)nowTime;

        if (isEntry
            && (time >= ele.qualifying_start_date
            && (time < ele.qualifying_end_date.AddDays(1))))
        {
            return OfficialPvState.Qualifying;
        }
        else if (time >= ele.finalselection_start_date
            && (time < ele.finalselection_end_date.AddDays(1)))
        {
            return OfficialPvState.FinalSelection;
        }
        else if (time >= ele.tournament_start_date && (time < ele.qualifying_end_date.AddDays(1)))
        {
            return OfficialPvState.Entry;
        }
        else if (time >= ele.tournament_start_date && (time < ele.tournament_end_date.AddDays(1)))
        {
            return OfficialPvState.End;
        }

        return OfficialPvState.Non;
    }

    /// <summary>
    /// Returns the existing manager if one is alive. Otherwise AddComponent runs Awake, which sets
    /// inst, and Init starts the selection coroutine.
    /// </summary>
    public static OfficialPvMenuManager Create(int npc_no, int[] shopNos)
    {
        if(inst != null)
        {
            return inst;
        }

        GameObject obj = new GameObject("OfficialPvMenuManager");
        OfficialPvMenuManager res = obj.AddComponent<OfficialPvMenuManager>();
        res.Init(npc_no, shopNos);   
        return res;
    }

    public static void Delete()
    {
        // The cached time is reset to null before the object is destroyed, so state lookups return
        // Non until the time is fetched again.
        if (inst != null)
        {
            NowTime = default;
            Destroy(inst.gameObject);
        }
    }

    private Coroutine Init(int npc_no, int[] shopNos)
    {
        return StartCoroutine(init(npc_no, shopNos));
    }

    public IEnumerator init(int npc_no, int[] shopNos)
    {
        // The connect dialog covers only the time request; the held tournaments are then looked up
        // at that fetched time.
        CommonUtilBase.CreateConnectDialog();

        yield return GetNowTime(t =>
        {}, true);

        CommonUtilBase.DeleteConnectDialog();

        var eles = GlobalResources.instance.officialPvData.GetTournamentsBeingHeld((DateTime)nowTime, shopNos);
        var npcName = GlobalResources.instance.npcData.find(npc_no).name;

        // With no tournament, NPC text 1 is shown and the loop waits frame by frame until the
        // message window is gone, then deletes the manager.
        if (eles.Length <= 0)
        {
            var msg =  GlobalResources.instance.npcTextData.GetText(npc_no, 1);

            var msgWin = PagedMessageWindow.Create(null);
            msgWin.SetMessageInfo(msg, npcName);
            while (msgWin != null) { yield return null; }
            Delete();
        }
        else if (eles.Length > 1)
        {
            var msg = GlobalResources.instance.npcTextData.GetText(npc_no, 2);
            var msgWin = PagedMessageWindow.Create(null);
            msgWin.SetMessageInfo(msg, npcName);
            while (msgWin != null) { yield return null;  }

            OfficialPvInSessionWindow.Create(eles);
        }
        else
        {
            var msg = GlobalResources.instance.npcTextData.GetText(npc_no, 2);
            var msgWin = PagedMessageWindow.Create(null);
            msgWin.SetMessageInfo(msg, npcName);
            while (msgWin != null) { yield return null; }

            // With one tournament, the team is loaded and the state is computed with isEntry true
            // only when a team exists.
            OfficialPvpTeamdata? teamData = null;
            var ele = eles[0];
            yield return GetMyTeamData(team => teamData = team, ele);
            var state = GetOfficialPvState(ele, teamData != null);

            if (teamData != null && state == OfficialPvState.Qualifying)
            {
                OfficialPvPreliminaryMenuWindow.Create(res => { Delete(); }, (OfficialPvpTeamdata)teamData, ele);
            }
            else if (state == OfficialPvState.FinalSelection)
            {
                // For Oss and Ogvg, the final selection menu needs a rank from 1 to 50 in the
                // qualifying ranking (isFinal false). A missing or unlisted team gives -1 and
                // opens the watching window instead.
                if (ele.tournament_type == OfficialPvElement.TournamentType.Oss
                    || ele.tournament_type == OfficialPvElement.TournamentType.Ogvg)
                {
                    int rank = 0;
                    yield return GetMyTeamRank(r => { rank = r; }, teamData, false, ele);
                    if(rank > 0 && rank <= 50)
                    {
                        OfficialPvFinalSelectionMenuWindow.WindowCreate(res => { Delete(); }, (OfficialPvpTeamdata)teamData, ele);
                    }
                    else
                    {
                        OfficialPvWatchingMenuWindow.Create(res => { Delete(); }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
                    }
                }
                else
                {
                    // For the other tournament types, a team goes to the tournament menu only when
                    // the next battle info has a positive round number. Otherwise, or without a
                    // team, the watching window opens with the final selection rule.
                    if (teamData != null)
                    {
                        TournamentData? tournamentData = null;
                        yield return CommonApi.OTPvPGetNextBattleInfo(arg1 =>
                        {
                            if (arg1.round_no > 0)
                            {
                                tournamentData = arg1;
                            }
                            else
                            {
                                tournamentData = null;
                            }
                        }, ele.tournament_no, ((OfficialPvpTeamdata)teamData).team_no);

                        if(tournamentData == null)
                        {
                            OfficialPvWatchingMenuWindow.Create(res => { Delete(); }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
                        }
                        else
                        {
                            OfficialPvTournamentMenuWindow.Create(res => { Delete(); }, (OfficialPvpTeamdata)teamData, ele, (TournamentData)tournamentData);
                        }
                    }
                    else
                    {
                        OfficialPvWatchingMenuWindow.Create(res => { Delete(); }, ele, GlobalResources.instance.officialPvRuleData.find(ele.finalselection_rule_no), teamData);
                    }
                }
            }
            else if(state == OfficialPvState.End)
            {
                OfficialPvEndMenuWindow.Create(res => { Delete(); }, ele);
            }
            else if (teamData == null || (teamData != null && state == OfficialPvMenuManager.OfficialPvState.Entry))
            {
                OfficialPvMenu.Create(teamData, ele, res=> { Delete(); });
            }
            else
            {
                Delete();
            }
        }
    }

    private void Awake()
    {
        // Registers the newest instance as inst, which Create checks so that it does not make a
        // second manager.
        inst = this;
    }

    /// <summary>
    /// 自分が所属しているチーム情報を取得
    /// </summary>
    /// <param name="myTeam"></param>
    /// <param name="ele"></param>
    /// <returns></returns>
    public static IEnumerator GetMyTeamData(System.Action<OfficialPvpTeamdata?> myTeam, OfficialPvElement ele)
    {
        if (ele == null)
        {
            myTeam(null);
            yield break;
        }

        // A team number above 0 means the player has a team; otherwise, as with a null tournament,
        // the callback gets null. Oss types query the PvP team, and other types query the guild
        // entry.
        if (ele.tournament_type == OfficialPvElement.TournamentType.Oss
            || ele.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
        {
            yield return CommonApi.OPvPGetTeamInfo(dst => {
                if (dst.team_no > 0)
                {
                    myTeam(dst);
                }
                else
                {
                    myTeam(null);
                }
            }, ele.tournament_no, 0);
        }
        else
        {
            yield return CommonApi.OGvGGetGuild(dst => {
                if (dst.team_no > 0)
                {
                    myTeam(dst);
                }
                else
                {
                    myTeam(null);
                }
            }, ele.tournament_no);
        }
    }

    /// <summary>
    /// 自分のチームが何位か確認
    /// </summary>
    /// <param name="myTeam"></param>
    /// <param name="ele"></param>
    /// <returns></returns>
    public static IEnumerator GetMyTeamRank(System.Action<int> myRank, OfficialPvpTeamdata? myTeam, bool isFinal, OfficialPvElement ele)
    {
        // Gives -1 when there is no team or tournament, or when the team number is not found among
        // the character numbers of the ranking entries.
        if (myTeam == null || ele == null)
        {
            myRank(-1);
            yield break;
        }

        PvpTotalRankingCorse corse;
        // Oss types read the PvP ranking and other types the guild ranking; isFinal switches
        // either one to its final version.
        if (ele.tournament_type == OfficialPvElement.TournamentType.Oss
            || ele.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
        {
            corse = isFinal ? PvpTotalRankingCorse.OPvPFinal : PvpTotalRankingCorse.OPvP;
        }
        else
        {
            corse = isFinal ? PvpTotalRankingCorse.OGvGFinal : PvpTotalRankingCorse.OGvG;
        }

        CommonUtilBase.CreateConnectDialog();
        PvpTotalRanking[] rankings = { };

        yield return CommonApi.PvpGetTotalRankingStart(dst => { rankings = dst; },
            corse,
            ele.tournament_no);

        CommonUtilBase.DeleteConnectDialog();

        int index = System.Array.FindIndex(rankings, item => ((OfficialPvpTeamdata)myTeam).team_no == item.character_no);

        if (index < 0)
        {
            myRank(-1);
            yield break;
        }

        // The rank is one plus the number of other entries with strictly more points, so ties
        // share a place: with points 120, 100, 100 and 90 and an own score of 100, the rank is 2.
        int rank = 1;
        PvpTotalRanking myRankInfo = rankings[index];
        for(int i = 0; i < rankings.Length; i++)
        {
            if(rankings[i].character_no == myRankInfo.character_no)
            {
                continue;
            }

            if(myRankInfo.pvp_point < rankings[i].pvp_point)
            {
                rank++;
            }
        }

        myRank(rank);
    }

    /// <summary>
    /// ギルドの名称と所属人数を取得する.
    /// </summary>
    /// <param name="dst">名称と所属人数を取得した時に呼ばれるメソッド</param>
    /// <param name="team_data">取得したいギルドのデータ</param>
    /// <returns></returns>
    public static IEnumerator GetGuildTeamInfo(System.Action<OfficialPvpTeamdata> dst, OfficialPvpTeamdata team_data)
    {
        // Fills the name, leader number, member count and, when a leader and members exist, the
        // leader's name from the guild info for team_data.team_no; dst is called only after the
        // request coroutine has finished.
        OfficialPvpTeamdata data = team_data;
        yield return CommonApi.GetGuildInfoStart((info, mem) =>
        {
            data.team_name = info.name;
            data.leader_no = info.leader_no;
            data.member_num = mem.Length;
            if(info.leader_no > 0 && mem.Length > 0)
            {
                GuildMemberInfo member = System.Array.Find(mem, item => item.charactor_no == info.leader_no);
                data.leader_name = member.name;
            }
        }, team_data.team_no, true);

        dst(data);
    }
}

/*
 * Loads the guild ranking for the chosen week, plus the player's own guild entry, for
 * RankingWindow to show through IRankingListAcquisition. UpdateRankingListStart runs
 * UpdateRankingListTask as a coroutine. The task finds the player's guild number, then requests
 * this week's or last week's guild totals into a PvPTotalRankingContext. If the own guild is not
 * among them, it builds that bar from a separate score request. Set period_type before starting,
 * and read ranking_list and my_ranking once the callback runs.
 */
namespace PvPRanking
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class GvGRankingAcquisition : IGvGRankingAcquisition, IRankingListAcquisition
    {
        private PeriodType m_period_type;
        /// <summary>
        /// These start as an empty array and a default bar, so both properties return values before
        /// the first update.
        /// </summary>
        private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];
        private RankingBar.BarMetaData m_my_ranking = new RankingBar.BarMetaData();

        public string GetDisplayName()
        {
            return StringTable.GetStringTable((StringTable.TableData)0x46e);
        }

        public Coroutine UpdateRankingListStart(Action dst)
        {
            return CommonUtilBase.StartCoroutine(this.UpdateRankingListTask(dst));
        }

        public IEnumerator UpdateRankingListTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            int guild_no = 0;
            if (string.IsNullOrEmpty(PlayerController.inst.guildName) == false)
            {
                // The yield waits for the guild request, so guild_no holds the callback's value
                // when the context is built. Without a guild name it stays 0.
                yield return CommonApi.GetGuildInfoStart((guild_info, member_infos) => guild_no = guild_info.guild_no, 0, false);
            }
            PvPTotalRankingContext context = new PvPTotalRankingContext(guild_no, 1);
            if (this.m_period_type == PeriodType.ThisWeek)
            {
                yield return CommonApi.PvpGetTotalRankingStart(new Action<PvpTotalRanking[]>(context.GetRankingDatas), PvpTotalRankingCorse.Guild);
            }
            else if (this.m_period_type == PeriodType.LastWeek)
            {
                yield return CommonApi.PvpGetLastWeekTotalRankingStart(new Action<PvpTotalRanking[]>(context.GetRankingDatas), PvpTotalRankingCorse.Guild, 0, 1);
            }
            this.m_ranking_list = context.ranking_list;
            this.m_my_ranking = context.my_ranking;
            // Null means the own guild is missing from the list. The fallback bar passes 1 as its
            // last argument, the value ClickRankingBar tests to open a guild member window.
            if (this.m_my_ranking == null)
            {
                yield return CommonApi.GetGuildPvpScoreStart(delegate (int score) {
                    this.m_my_ranking = new RankingBar.BarMetaData(0, guild_no, PlayerController.inst.guildName, 0, score, 0, 1);
                });
            }
            ConnectCounter.GetInstance().MinusCount();
            dst();
        }

        public RankingBar.BarMetaData[] ranking_list
        {
            get
            {
                return this.m_ranking_list;
            }
        }

        public RankingBar.BarMetaData my_ranking
        {
            get
            {
                return this.m_my_ranking;
            }
        }

        public PeriodType period_type
        {
            get
            {
                return this.m_period_type;
            }
            set
            {
                this.m_period_type = value;
            }
        }
    }
}

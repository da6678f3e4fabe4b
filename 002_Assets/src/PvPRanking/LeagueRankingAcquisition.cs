/*
 * Loads league rankings for this week or last week, either across all players or filtered to one
 * job, together with the player's own bar. RankingWindow sets search_type, job_id and period_type,
 * then calls UpdateRankingListStart. That runs UpdateRankingListTask as a coroutine, which picks
 * one of four league requests and feeds the response into a PvPTotalRankingContext. If the player
 * is not in the returned list, the own bar comes from the league status (this week) or is built
 * locally (last week). Results are read from ranking_list and my_ranking after the callback.
 */
namespace PvPRanking
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class LeagueRankingAcquisition : ILeagueRankingAcquisition, IRankingListAcquisition
    {
        private SearchType m_search_type;
        private PeriodType m_period_type;
        private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];
        private RankingBar.BarMetaData m_my_ranking = new RankingBar.BarMetaData();
        /// <summary>
        /// The job id is sent to the server only when search_type is Feature.
        /// </summary>
        private int m_job_id = GameConstants.FEATURE_ID_NOVICE;

        public string GetDisplayName()
        {
            // All-search titles use the same string entry that RankingWindow uses for its All
            // search option.
            if (this.m_search_type == SearchType.All)
            {
                return string.Format(StringTable.GetStringTable((StringTable.TableData)0x483), StringTable.GetStringTable((StringTable.TableData)0x474));
            }
            // A novice job is shown by its bare name. Other jobs are wrapped in the same format
            // RankingWindow uses for job pulldown labels. With no matching feature, a fixed title
            // is returned.
            FeaturesElement element = GlobalResources.instance.featuresData.FindByJobID(this.m_job_id);
            if (element != null)
            {
                string str = string.Empty;
                if (element.id == GameConstants.FEATURE_ID_NOVICE)
                {
                    str = element.name;
                }
                else
                {
                    str = string.Format(StringTable.GetStringTable((StringTable.TableData)0x476), element.name);
                }
                return string.Format(StringTable.GetStringTable((StringTable.TableData)0x483), str);
            }
            return StringTable.GetStringTable((StringTable.TableData)0x470);
        }

        public Coroutine UpdateRankingListStart(Action dst)
        {
            return CommonUtilBase.StartCoroutine(this.UpdateRankingListTask(dst));
        }

        public IEnumerator UpdateRankingListTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // Each callback below only stores the response. The choice is week (this or last)
            // crossed with total or job ranking, and the job ranking passes m_job_id.
            LeaguePvRankingResponse reague_ranking_response = null;
            if (this.m_period_type == PeriodType.ThisWeek)
            {
                if (this.m_search_type == SearchType.All)
                {
                    yield return CommonApi.LeagueGetPvRankingStart(delegate (LeaguePvRankingResponse response) {
                        reague_ranking_response = response;
                    }, LeagueUtil.RankingType.Total);
                }
                else if (this.m_search_type == SearchType.Feature)
                {
                    yield return CommonApi.LeagueGetPvRankingStart(delegate (LeaguePvRankingResponse response) {
                        reague_ranking_response = response;
                    }, LeagueUtil.RankingType.Job, this.m_job_id);
                }
            }
            else if (this.m_period_type == PeriodType.LastWeek)
            {
                if (this.m_search_type == SearchType.All)
                {
                    yield return CommonApi.LeagueGetLastPvRankingStart(delegate (LeaguePvRankingResponse response) {
                        reague_ranking_response = response;
                    }, LeagueUtil.RankingType.Total);
                }
                else if (this.m_search_type == SearchType.Feature)
                {
                    yield return CommonApi.LeagueGetLastPvRankingStart(delegate (LeaguePvRankingResponse response) {
                        reague_ranking_response = response;
                    }, LeagueUtil.RankingType.Job, this.m_job_id);
                }
            }
            int my_player_no = PlayerController.inst.fieldPlayer.playerNo;
            PvPTotalRankingContext context = new PvPTotalRankingContext(my_player_no, 2);
            // Unlike the PvP and GvG tasks, the response is handed to the context here rather than
            // through the request callback.
            context.GetRankingDatas(reague_ranking_response.infoS);
            this.m_ranking_list = context.ranking_list;
            this.m_my_ranking = context.my_ranking;
            // This week, the rank comes from the league status: the total rank for an All search,
            // the per-feature rank for a Feature search. Points, rank and level come from the
            // response and player status.
            if (this.m_my_ranking == null)
            {
                if (this.m_period_type == PeriodType.ThisWeek)
                {
                    yield return CommonApi.LeagueStatusGetStart(delegate (LeagueStatusGetResponse response) {
                        int rank = response.total_ranking_rank;
                        if (this.m_search_type == SearchType.Feature)
                        {
                            rank = response.feture_ranking_rank;
                        }
                        this.m_my_ranking = new RankingBar.BarMetaData(rank, my_player_no, PlayerController.inst.fieldPlayer.playerName, PlayerController.inst.playerStatus.level, response.rank_point, response.rank, 2);
                    });
                }
                else if (this.m_period_type == PeriodType.LastWeek)
                {
                    // Last week has no status request. The bar uses rank, level and points of 0
                    // and a fixed string-table name.
                    this.m_my_ranking = new RankingBar.BarMetaData(0, my_player_no, StringTable.GetStringTable((StringTable.TableData)0x482), 0, 0, 0, 2);
                }
            }
            // The counter raised at the start is lowered before dst runs, so it is back down when
            // the caller reads the results.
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

        public SearchType search_type
        {
            get
            {
                return this.m_search_type;
            }
            set
            {
                this.m_search_type = value;
            }
        }

        public int job_id
        {
            get
            {
                return this.m_job_id;
            }
            set
            {
                this.m_job_id = value;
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

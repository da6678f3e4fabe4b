/*
 * Loads the personal PvP ranking for this week or last week, either across all players or per job,
 * together with the player's own bar. UpdateRankingListStart runs UpdateRankingListTask as a
 * coroutine. The task sends one total-ranking request whose callback fills a
 * PvPTotalRankingContext, then copies the list and own entry out of it. If the player is absent
 * from that list, the task fetches the player's PvP score and builds the own bar from it. Set
 * search_type, job_id and period_type before starting; the callback signals that the properties
 * hold the new data.
 */
namespace PvPRanking
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class PvPRankingAcquisition : IPvPRankingAcquisition, IRankingListAcquisition
    {
        private SearchType m_search_type;
        private PeriodType m_period_type;
        private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];
        private RankingBar.BarMetaData m_my_ranking = new RankingBar.BarMetaData();
        private int m_job_id = GameConstants.FEATURE_ID_NOVICE;

        /// <summary>
        /// The title is built like LeagueRankingAcquisition's but with a different format entry. A
        /// job missing from the features data falls back to a fixed title.
        /// </summary>
        public string GetDisplayName()
        {
            if (this.m_search_type == SearchType.All)
            {
                return string.Format(StringTable.GetStringTable((StringTable.TableData)0x477), StringTable.GetStringTable((StringTable.TableData)0x474));
            }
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
                return string.Format(StringTable.GetStringTable((StringTable.TableData)0x477), str);
            }
            return StringTable.GetStringTable((StringTable.TableData)0x46d);
        }

        public IEnumerator UpdateRankingListTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // The player's number, name and level are read before the request and captured by the
            // fallback callback below.
            int my_player_no = PlayerController.inst.fieldPlayer.playerNo;
            string my_name = PlayerController.inst.fieldPlayer.playerName;
            int my_level = PlayerController.inst.playerStatus.level;
            PvPTotalRankingContext context = new PvPTotalRankingContext(my_player_no, 0);
            // The Person course is used for the All search and the Feature course otherwise.
            // m_job_id is passed with either course.
            PvpTotalRankingCorse corse = PvpTotalRankingCorse.Person;
            if (this.m_search_type == SearchType.Feature)
            {
                corse = PvpTotalRankingCorse.Feature;
            }
            if (this.m_period_type == PeriodType.ThisWeek)
            {
                yield return CommonApi.PvpGetTotalRankingStart(new Action<PvpTotalRanking[]>(context.GetRankingDatas), corse, 0, this.m_job_id);
            }
            else if (this.m_period_type == PeriodType.LastWeek)
            {
                yield return CommonApi.PvpGetLastWeekTotalRankingStart(new Action<PvpTotalRanking[]>(context.GetRankingDatas), corse, 0, this.m_job_id);
            }
            this.m_ranking_list = context.ranking_list;
            this.m_my_ranking = context.my_ranking;
            // Null means the player is not in the returned list. A bar with rank 0 is then built
            // from the player's own score, tagged 0 as its last argument.
            if (this.m_my_ranking == null)
            {
                yield return CommonApi.GetPvpScoreStart(delegate (int score) {
                    this.m_my_ranking = new RankingBar.BarMetaData(0, my_player_no, my_name, my_level, score, 0, 0);
                });
            }
            // The counter is lowered before dst so the ConnectCounter raise and lower stay paired
            // on the normal path.
            ConnectCounter.GetInstance().MinusCount();
            dst();
        }

        public Coroutine UpdateRankingListStart(Action dst)
        {
            return CommonUtilBase.StartCoroutine(this.UpdateRankingListTask(dst));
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

namespace PvPRanking
{
    /// <summary>
    /// 総合ランキングの受信データからランキングバーのデータを作る
    /// </summary>
    public class PvPTotalRankingContext
    {
        private int m_my_id;
        private int m_ranking_type;
        private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];
        private RankingBar.BarMetaData m_my_ranking;

        public PvPTotalRankingContext(int my_id, int ranking_type)
        {
            this.m_my_id = my_id;
            this.m_ranking_type = ranking_type;
        }

        public void GetRankingDatas(PvpTotalRanking[] datas)
        {
            this.m_my_ranking = null;
            if (datas == null)
            {
                this.m_ranking_list = new RankingBar.BarMetaData[0];
                return;
            }
            this.m_ranking_list = new RankingBar.BarMetaData[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                PvpTotalRanking data = datas[i];
                int ranking = (this.m_ranking_type == (int)RankingType.League) ? data.league_RankingRank : data.rankingRank;
                if (ranking <= 0)
                {
                    ranking = i + 1;
                }
                RankingBar.BarMetaData meta_data = new RankingBar.BarMetaData(ranking, data.character_no, data.name, data.level, data.pvp_point, data.league_rank, this.m_ranking_type);
                this.m_ranking_list[i] = meta_data;
                if ((this.m_my_id != 0) && (data.character_no == this.m_my_id) && (this.m_my_ranking == null))
                {
                    this.m_my_ranking = meta_data;
                }
            }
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
    }
}

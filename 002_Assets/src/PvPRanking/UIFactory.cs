/*
 * Creates ranking windows by pairing a director with a builder that receives this factory, so each
 * builder can reach the shared operations and the completion callback. The callback is fixed at
 * construction, while operations is set afterwards; UIClient assigns it before creating any
 * window.
 */
namespace PvPRanking
{
    using System;

    public class UIFactory
    {
        private Operations m_operations;
        private Action m_finished;

        public UIFactory(Action finished)
        {
            m_finished = finished;
        }

        public Operations operations
        {
            get
            {
                return m_operations;
            }
            set
            {
                m_operations = value;
            }
        }

        public Action finished
        {
            get
            {
                return m_finished;
            }
        }

        public RankingMenuWindow CreateRankingMenuWindow()
        {
            RankingMenuWindowDirector director = new RankingMenuWindowDirector();
            return director.Create(new RankingMenuWindowBuilder(this));
        }

        public RankingWindow CreateRankingWindow(RankingType ranking_type)
        {
            RankingWindowDirector director = new RankingWindowDirector();
            return director.Create(new RankingWindowBuilder(this, ranking_type));
        }

        public RankingWindow CreateRankingWindowLeagueOnly()
        {
            RankingWindowDirector director = new RankingWindowDirector();
            // Uses the same builder as CreateRankingWindow with the League type, but takes the
            // director's league-only path.
            return director.CreateLeagueOnly(new RankingWindowBuilder(this, RankingType.League));
        }
    }
}

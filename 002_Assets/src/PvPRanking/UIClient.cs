/*
 * Entry points that open the PvP ranking UI. Each builds a fresh operation set and a UIFactory
 * holding the caller's completion callback, then resets the shared connection counter. It then
 * opens either the ranking menu or a league-only ranking window.
 */
namespace PvPRanking
{
    using System;

    public class UIClient
    {
        public UIClient()
        {
        }

        public void Start( Action dst)
        {
            Operations operations = new Operations();
            operations.CreateOperations(new OperationFactory());
            UIFactory factory = new UIFactory(dst);
            factory.operations = operations;
            ConnectCounter.GetInstance().ResetCount();
            factory.CreateRankingMenuWindow();
        }

        public void StartLeagueOnly( System.Action dst)
        {
            Operations operations = new Operations();
            operations.CreateOperations(new OperationFactory());
            UIFactory factory = new UIFactory(dst);
            factory.operations = operations;
            ConnectCounter.GetInstance().ResetCount();
            factory.CreateRankingWindowLeagueOnly();
        }
    }
}

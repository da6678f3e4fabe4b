namespace PvPRanking
{
    using System;
    using UnityEngine;

    public interface IRankingListAcquisition
    {
        string GetDisplayName();

        Coroutine UpdateRankingListStart(Action dst);

        RankingBar.BarMetaData[] ranking_list { get; }

        RankingBar.BarMetaData my_ranking { get; }
    }
}

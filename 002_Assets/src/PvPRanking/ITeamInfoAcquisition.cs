namespace PvPRanking
{
    using System;
    using UnityEngine;

    public interface ITeamInfoAcquisition
    {
        Coroutine UpdateStart(Action dst);

        TeamMemberBar.BarMetaData[] member_list { get; }

        string name { get; }
    }
}

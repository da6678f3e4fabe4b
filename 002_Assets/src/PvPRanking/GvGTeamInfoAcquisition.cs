/*
 * Loads a guild's name and member roster from the server by guild number and turns each member
 * into a TeamMemberBar.BarMetaData for display. UpdateStart raises the shared connection counter
 * before the request and lowers it inside the response callback. It then fills the name and member
 * list and finally calls the caller's callback, so both properties hold fresh data once that
 * callback runs.
 */
namespace PvPRanking
{
    using System;
    using UnityEngine;

    public class GvGTeamInfoAcquisition : ITeamInfoAcquisition
    {
        private int m_guild_no;
        /// <summary>
        /// Starts as an empty array so member_list is never null before the first update finishes.
        /// </summary>
        private TeamMemberBar.BarMetaData[] m_member_list = new TeamMemberBar.BarMetaData[0];
        private string m_name = string.Empty;

        public GvGTeamInfoAcquisition(int guild_no)
        {
            this.m_guild_no = guild_no;
        }

        public Coroutine UpdateStart(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GetGuildInfoStart(delegate (GuildInfo guild_info, GuildMemberInfo[] member_infos) {
                ConnectCounter.GetInstance().MinusCount();
                this.m_name = guild_info.name;
                int length = member_infos.Length;
                // The array is replaced rather than extended, so each update yields only the
                // latest roster; for example, 3 members give a 3-element array.
                this.m_member_list = new TeamMemberBar.BarMetaData[length];
                for (int i = 0; i < length; i++)
                {
                    GuildMemberInfo info = member_infos[i];
                    this.m_member_list[i] = new TeamMemberBar.BarMetaData(info.charactor_no, info.name, info.lv, info.job_no);
                }
                dst();
            }, this.m_guild_no, true);
        }

        public TeamMemberBar.BarMetaData[] member_list
        {
            get
            {
                return this.m_member_list;
            }
        }

        public string name
        {
            get
            {
                return this.m_name;
            }
        }
    }
}

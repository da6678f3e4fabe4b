using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGrowthJobTests
    {
        [Fact]
        public void GuildSkillMenuShowsTheGuildsContributionPoints()
        {
            FieldWorld.Enter();
            GuildAnswers.AnswerGuild(FieldWorld.Server, "Lions", PlayerController.inst.fieldPlayer.playerNo);
            bool listed = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_SKILL_LIST, PacketType.PACKET_TYPE_GUILD_SKILL_LIST, (rq, so) =>
            {
                listed = true;
                so.WriteShort(0);
                so.WriteShort(0);
            });
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && menu.m_masterFlag && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("SkillButton").gameObject);
                GuildSkillMenu skills = null;
                Assert.True(FieldWorld.Run(() => (skills = Object.FindObjectOfType<GuildSkillMenu>()) != null && listed && ConnectingDialogBase.Inst == null, 10f), "the guild skill menu did not load");
                Assert.Equal(GuildAnswers.Points, skills.GetGuildPoint());
                Assert.Equal(GuildAnswers.Points.ToString(), skills.transform.Find("GuildPointLabel").GetComponent<UILabel>().text);
                Assert.Equal(3, skills.GetGuildRank());
            }
            finally
            {
                GuildAnswers.Close("GuildSkillMenuWindow", "GuildSkillDetailWindow");
                GuildAnswers.Close(GuildAnswers.GuildMenuWindows);
                FieldWorld.Leave();
            }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGrowthJobTests
    {
        // the guild info's skill button lists the passive skills of GuildSkills with the guild's contribution points; the leader
        // learns one: its cost is paid from the points and the list shows it learnt
        [Fact]
        public void GuildSkillMenuLearnsAPassiveSkillForItsPoints()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Points = 4321;            // earned by the members' deliveries, which a new guild cannot have made
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("SkillButton").gameObject);
                GuildSkillMenu skills = null;
                GuildSkillBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (skills = Object.FindObjectOfType<GuildSkillMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (bars = Object.FindObjectsOfType<GuildSkillBar>()).Length == 2, 10f), "the passive skills were not listed");
                Assert.Equal("4321", skills.transform.Find("GuildPointLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "商会研究", "守護神の加護" }, bars.OrderBy(b => b.transform.GetSiblingIndex()).Select(b => b.GetElement().skill_name).ToArray());

                GuildSkillBar research = bars.First(b => b.GetElement().skill_no == 1801);
                Player.Click(research.gameObject);
                Player.Click("GuildSkillDetailWindow/LearnButton");
                Assert.True(FieldWorld.Run(() => Player.Click("GuildSkillLevelUpWindow/LearnButton"), 5f), "no learn window");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => Player.Click("OkWindow/Button"), 10f), "no result");
                Assert.True(FieldWorld.Run(() => skills.transform.Find("GuildPointLabel").GetComponent<UILabel>().text == "3321" && ConnectingDialogBase.Inst == null, 10f), "the points were not paid");
                Assert.Equal(3321, guild.Points);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<GuildSkillBar>().Any(b => b.GetElement().skill_no == 1801 && b.GetLearnFlag()), 5f), "the skill is not shown learnt");
            }
            finally
            {
                GuildWorld.Close("GuildSkillMenuWindow", "GuildSkillDetailWindow", "GuildSkillLevelUpWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }
    }
}

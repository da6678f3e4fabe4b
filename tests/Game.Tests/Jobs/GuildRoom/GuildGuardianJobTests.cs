using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGuardianJobTests
    {
        // the guardian NPC's window counts the guardians the guild employed; its cage button opens the cage, which lists them
        // against the cages a guild has (Consts GuildGuardianCageCount 5)
        [Fact]
        public void GuardianNpcCountsTheGuildsGuardiansAndOpensTheCage()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            // employed earlier with delivered materials, which a new guild cannot have
            guild.Guardians.Add(new GuildGuardian { Uid = 101, MobNo = 501, Name = "guardian1", Taken = true });
            guild.Guardians.Add(new GuildGuardian { Uid = 102, MobNo = 502, Name = "guardian2" });
            try
            {
                GuildWorld.Talk(151);
                GuildGuardianWindow window = null;
                UILabel cage = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<GuildGuardianWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (cage = window.transform.Find("Menu/CageButton/Label").GetComponent<UILabel>()).text.EndsWith("(2)"), 10f), "the guardians were not counted");
                Assert.Equal("守護者一覧(2)", cage.text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(cage.transform.parent.gameObject);
                GuildGuardianCageWindow cageWindow = null;
                Assert.True(FieldWorld.Run(() => (cageWindow = Object.FindObjectOfType<GuildGuardianCageWindow>()) != null && ConnectingDialogBase.Inst == null
                    && cageWindow.transform.Find("TitleLabel").GetComponent<UILabel>().text.Contains("(2/"), 10f), "the cage did not list the guardians");
                Assert.EndsWith("(2/5)", cageWindow.transform.Find("TitleLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                GuildWorld.Close("GuildGuardianCageWindow", "GuildGuardianWindow");
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }
    }
}

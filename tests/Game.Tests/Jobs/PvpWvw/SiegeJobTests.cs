using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class SiegeJobTests
    {
        // the siege reception NPC offers a guild leader without an alliance to make one; with it, the siege menu lists the
        // alliance's guilds (the player's guild: the test puts Alice in one, as no other player can accept her here)
        [Fact]
        public void SiegeNpcMakesTheLeadersAllianceAndListsItsGuilds()
        {
            FieldWorld.Enter();
            GuildWorld.Belong(lead: true);
            SiegeMenuWindow menu = null;
            try
            {
                FieldBattle.FieldNpc.Talk(122);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                OkWindowExec made = null;
                Assert.True(FieldWorld.Run(() => (made = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                string success = StringTable.GetStringTable(StringTable.TableData.STID_SIEGE_MAKE_ALLIANCE_WINDOW_SUCCESS);
                Assert.NotEmpty(success);
                Assert.Equal(success, made.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(made.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => SiegeMenuWindowManager.inst == null, 5f));

                // the siege is not held now: the NPC says so and opens the menu
                FieldBattle.FieldNpc.Talk(122);
                FieldNpcRead();
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SiegeMenuWindow>()) != null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("AllianceGuildButton").gameObject);
                SiegeAllianceGuildBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = menu.GetComponentsInChildren<SiegeAllianceGuildBar>().FirstOrDefault(b => b.GuildNo > 0)) != null, 10f));
                Assert.Equal("Lions", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                GuildWorld.Forget(GameServer.GuildBook.Of(FieldWorld.Server).FindByName("Lions"));
                FieldWorld.Leave();
            }
        }

        static void FieldNpcRead()
        {
            FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f);
            FieldBattle.FieldNpc.ReadToTheEnd();
        }
    }
}

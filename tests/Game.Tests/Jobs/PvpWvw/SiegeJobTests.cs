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
        // alliance's guilds (the player's guild: the test puts Alice in one, as no other player can accept her here); during a
        // session it leads through the reception field and its preparation NPC, whose list names the fort's holder, into a fort's
        // field. The fort is held by the alliance of the guild "Ravens", which won it in an earlier siege (other players': set on
        // the server stand-in)
        [Fact]
        public void SiegeNpcMakesTheLeadersAllianceAndLeadsItIntoAFortDuringASession()
        {
            FieldWorld.Enter();
            GuildWorld.Belong(lead: true);
            GameServer.Guild ravens = GameServer.GuildBook.Of(FieldWorld.Server).Found("Ravens", 901, "Dan");
            lock (FieldWorld.Server.FortHolders) FieldWorld.Server.FortHolders[1] = ravens.No;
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
                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => SiegeMenuWindowManager.inst == null, 5f));

                // during a session of SiegeTimeTable.json (2026/12/13 20:00-22:00, Japan time) the menu offers the reception
                // field: the client checks the schedule against the server's time (GetSrvTime); a test cannot wait for that
                // day, so it puts the server's clock at 20:30 of it (server state, set back after)
                FieldWorld.Server.ClockAhead = new System.DateTimeOffset(2026, 12, 13, 20, 30, 0, System.TimeSpan.FromHours(9)) - System.DateTimeOffset.UtcNow;
                FieldBattle.FieldNpc.Talk(122);
                menu = OpenedMenu();
                Player.Click(menu.transform.Find("RoomMoveButton").gameObject);
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => ask == null, 5f));
                menu.OnBackKey();
                menu = null;
                int reception = FieldSpecialInfo.SystemFieldSiegeReception.fieldId;
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == reception && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the reception was not entered");

                // there the preparation NPC lists the forts; the one chosen and confirmed takes the player to its field, where
                // the siege's count shows the battle's time left as the server told it (90 minutes from 20:30)
                FieldBattle.FieldNpc.Talk(223);
                FieldNpcRead();
                menu = OpenedMenu();
                Player.Click(menu.transform.Find("RoomMoveButton").gameObject);
                SiegeFortsBar fort = null;
                Assert.True(FieldWorld.Run(() => (fort = menu.GetComponentInChildren<SiegeFortsBar>()) != null, 10f));
                SiegeFortsElement east = GlobalResources.instance.siegeFortsData.Find(1);
                Assert.NotEmpty(east.fort_name);
                Assert.Equal(east.fort_name, fort.transform.Find("FortNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("Ravens", fort.transform.Find("OwnerGuildNameLabel").GetComponent<UILabel>().text);
                Player.Click(fort.gameObject);
                YesNoWindowWithFrame sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoWindowWithFrame>()) != null, 10f));
                Player.Click(sure.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == east.fort_field_no[0] && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the fort was not entered");
                UGUI.DungeonController.PvpCountPanel count = null;
                Assert.True(FieldWorld.Run(() => (count = Object.FindObjectOfType<UGUI.DungeonController.PvpCountPanel>()) != null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                string left = count.transform.Find("CountLabel").GetComponent<UnityEngine.UI.Text>().text;
                Assert.Matches("^(89|90):[0-5][0-9]$", left);
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                lock (FieldWorld.Server.FortHolders) FieldWorld.Server.FortHolders.Clear();
                FieldWorld.ReturnHome();
                GuildWorld.Forget(GameServer.GuildBook.Of(FieldWorld.Server).FindByName("Lions"), ravens);
                FieldWorld.Leave();
            }
        }

        static SiegeMenuWindow OpenedMenu()
        {
            SiegeMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SiegeMenuWindow>()) != null, 10f));
            FieldWorld.Run(() => false, 0.5f);
            return menu;
        }

        static void FieldNpcRead()
        {
            FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f);
            FieldBattle.FieldNpc.ReadToTheEnd();
        }
    }
}

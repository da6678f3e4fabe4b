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
        // field, where the attacker breaks the fort's core and wins the fort. The fort is held by the alliance of the guild
        // "Ravens", which won it in an earlier siege (other players': set on the server stand-in)
        [Fact]
        public void SiegeNpcMakesTheLeadersAllianceAndLeadsItIntoAFortDuringASession()
        {
            FieldWorld.Enter();
            GameServer.Guild lions = GuildWorld.Belong(lead: true);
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

                // the fort's first field is won by breaking its core (SiegeObjects.json: the core stands there, a guard beside
                // it): the attacker's blows take its HP until it breaks; the fort goes to Alice's alliance, the screen tells who
                // broke the core, and a moment later the player is put out to the reception
                Assert.True(FieldBattle.FieldPalette.Fill(), "the palette was not filled");
                string broken = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT43), "Lions");
                FieldPlayerController core = FieldBattle.BattleJobTests.CameUp("城コア");
                for (int i = 0; i < 15 && !Told(broken); i++) FieldBattle.BattleJobTests.Strike(core);
                Assert.True(FieldWorld.Run(() => Told(broken), 5f), "the core's fall was not told");
                lock (FieldWorld.Server.FortHolders) Assert.Equal(lions.No, FieldWorld.Server.FortHolders[1]);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == reception && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the player was not put out to the reception");
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                lock (FieldWorld.Server.FortHolders) FieldWorld.Server.FortHolders.Clear();
                FieldWorld.ReturnHome();
                GuildWorld.Forget(lions, ravens);
                FieldWorld.Leave();
            }
        }

        // a fort's holder: Alice's guild made the alliance that won the east fort (set on the server stand-in, as an earlier
        // siege); during a session the preparation NPC of the reception field offers her the fort's fields to choose from, the
        // field chosen and confirmed takes her in, and there the arms merchant (121) hands her the fort's box (three potions)
        // once: a second visit finds it taken. At the session's end the fort stays hers: the screen says so and puts her out
        [Fact]
        public void AFortsHolderChoosesItsFieldAndTakesTheFortsBox()
        {
            FieldWorld.Enter();
            Items.ItemServer.Hold();
            GameServer.Guild lions = GuildWorld.Belong(lead: true);
            SiegeMenuWindow menu = null;
            try
            {
                FieldBattle.FieldNpc.Talk(122);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                OkWindowExec made = null;
                Assert.True(FieldWorld.Run(() => (made = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Player.Click(made.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => SiegeMenuWindowManager.inst == null, 5f));
                lock (FieldWorld.Server.FortHolders) FieldWorld.Server.FortHolders[1] = lions.No;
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

                FieldBattle.FieldNpc.Talk(223);
                FieldNpcRead();
                menu = OpenedMenu();
                Player.Click(menu.transform.Find("RoomMoveButton").gameObject);
                SiegeFortsBar fort = null;
                Assert.True(FieldWorld.Run(() => (fort = menu.GetComponentInChildren<SiegeFortsBar>()) != null, 10f));
                Assert.Equal("Lions", fort.transform.Find("OwnerGuildNameLabel").GetComponent<UILabel>().text);
                Player.Click(fort.gameObject);
                YesNoWindowWithFrame sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoWindowWithFrame>()) != null, 10f));
                Player.Click(sure.transform.Find("YesButton").gameObject);

                // the holder's choice of the fort's fields (SiegeForts.json: field 31 only)
                SiegeFieldBar field = null;
                Assert.True(FieldWorld.Run(() => (field = Object.FindObjectOfType<SiegeFieldBar>()) != null && field.gameObject.activeInHierarchy, 10f), "no choice of the fort's fields");
                SiegeFortsElement east = GlobalResources.instance.siegeFortsData.Find(1);
                FieldElement fortField = GlobalResources.instance.fieldData.find(east.fort_field_no[0]);
                Assert.Equal(fortField.field_jname, field.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Assert.Single(Object.FindObjectsOfType<SiegeFieldBar>());
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(field.gameObject);
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == fortField.field_no && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the fort was not entered");
                menu = null;

                // the arms merchant's box: the fort's reward for its one defence, into the bag
                int potions = Items.ItemServer.Alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count);
                FieldBattle.FieldNpc.Talk(121);
                FieldNpcRead();
                OccupiedTowerItemBox box = null;
                string got = string.Format(StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TEXT_720), GlobalResources.instance.itemData.find(1001).jpName);
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<OccupiedTowerItemBox>()) != null
                    && box.transform.Find("StateMessageLabel").GetComponent<UILabel>().text == got + "\n", 10f), "the box was not handed over");
                Assert.Equal("防衛ランク1の報酬", box.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(potions + 3, Items.ItemServer.Alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count));
                Player.Click(box.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && !SceneManager.invalidGamePlay, 5f));

                FieldBattle.FieldNpc.Talk(121);
                FieldNpcRead();
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<OccupiedTowerItemBox>()) != null
                    && box.transform.Find("StateMessageLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_703), 10f), "the box was not told taken");
                Assert.Equal(potions + 3, Items.ItemServer.Alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count));
                Player.Click(box.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null, 5f));

                // the session's end (the server's clock put at two seconds before 22:00): the fort stays with its holder
                FieldWorld.Server.ClockAhead = new System.DateTimeOffset(2026, 12, 13, 21, 59, 58, System.TimeSpan.FromHours(9)) - System.DateTimeOffset.UtcNow;
                string kept = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT46), "Lions", east.fort_name);
                Assert.True(FieldWorld.Run(() => Told(kept), 10f), "the session's end was not told");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == reception && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the player was not put out to the reception");
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                lock (FieldWorld.Server.FortHolders) FieldWorld.Server.FortHolders.Clear();
                Items.ItemServer.Alice.FortBoxesTaken.Clear();
                FieldWorld.ReturnHome();
                GuildWorld.Forget(lions);
                Items.ItemServer.Leave();
            }
        }

        // a text the screen's inform window shows
        static bool Told(string text)
        {
            return Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == text && t.GetComponentInParent<UGUI.InformTextWindow>() != null);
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

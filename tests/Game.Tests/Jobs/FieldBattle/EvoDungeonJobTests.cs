using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class EvoDungeonJobTests
    {
        // the dungeon reception of field 1 (NPC 30) offers the evolution dungeon: its menu lists the dungeons to try
        // (EvolutionDungeon: one, 10 DP); the dungeon chosen, its detail shows its DP, OK has the server make its room
        // (told), then takes the player into the dungeon's field (30002), where its controller runs with the HUD back, 10 of
        // the 100 DP spent, and its slimes (FieldMonsters of 30002) stand there. Its start button starts the dungeon (5 minutes
        // before its end the server tells it: the closing event plays and ends); the stick walks the player up to the slimes,
        // whose drops go into the dungeon's reward box, and when the last one falls the server
        // ends the dungeon: the material bag keeper (EvolutionDungeon pop_npc_no) comes up, and its talk key shows the reward
        // window with the 2 スライムゼリー gathered; a tap on the reward opens its count window: a count typed is held to the 2
        // there, and one of them typed is taken into the bag, the other sent to the warehouse (each told, the list then shows
        // what is left); the portal back
        // (portal_pop_x/y/z) takes the player home
        [Fact]
        public void TryingAnEvolutionDungeonTakesThePlayerIn()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (int exp, short level) = (alice.Exp, alice.Level);
            try
            {
                EvolutionDungeonDetailMenu detail = Detail();
                Assert.Equal("10DP", detail.transform.Find("UseDPValLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(detail.transform.Find("OKButton").gameObject);

                OKWindow told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null, 10f), "the room making was not told");
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30002 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the dungeon was not entered");
                Assert.NotNull(Object.FindObjectOfType<EvolutionDungeonController>());
                FieldPlayerController slime = BattleJobTests.CameUp("スライム");
                Assert.Equal(90, FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp);

                GameObject start = null;
                Assert.True(FieldWorld.Run(() => (start = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.gameObject)
                    .FirstOrDefault(b => b.name.StartsWith("GameStartButton") && b.activeInHierarchy)) != null, 15f), "no start button");
                Player.Click(start);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no start question");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => EvolutionDungeonController.m_inst.GetState() == UGUI.DungeonController.PvController.PvState.Playing
                    && UIManager.MainUIVisible, 10f), "the dungeon did not begin");

                // the server's clock 5 minutes before the room's end: the server tells it, the closing event hides the HUD, then
                // ends with its notice and the HUD back
                FieldWorld.Server.ClockAhead = System.TimeSpan.FromSeconds(1800 - 300 + 5);
                Assert.True(FieldWorld.Run(() => !UIManager.MainUIVisible && NetManager.inst.isEventing, 10f), "the closing event did not play");
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                string closing = StringTable.GetStringTable(StringTable.TableData.S_EVO_INFO_MESSAGE);
                Assert.True(FieldWorld.Run(() => UIManager.MainUIVisible && !NetManager.inst.isEventing
                    && Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == closing && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 15f),
                    "the closing event did not end");
                Vector3 from = PlayerController.inst.transform.position;
                Assert.True(BattleJobTests.WalkUpTo(slime), "the player did not walk up to the slime");
                Assert.True(Vector3.Distance(from, PlayerController.inst.transform.position) > 3f);
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.DefeatAll("スライム");

                Assert.True(FieldWorld.Run(() => EvolutionDungeonController.m_inst.GetState() == UGUI.DungeonController.PvController.PvState.ExitWait
                    && Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "クリア！5分後にダンジョンから出ます。" && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f),
                    "the dungeon did not end");
                FieldNpc.Talk(281);
                EvolutionRewardWindow reward = null;
                ItemInfoBar bar = null;
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<EvolutionRewardWindow>()) != null
                    && (bar = reward.GetComponentsInChildren<ItemInfoBar>().FirstOrDefault()) != null, 10f), "the reward was not shown");
                Assert.Equal("スライムゼリー", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Assert.Equal("2", bar.transform.Find("NumLabel").GetComponent<UILabel>().text);

                // one of the two taken alone: 9 typed reads 2, 1 typed is what 受け取る takes; the list shows the one left
                EvolutionRewardItemCountWindow count = Count(reward, bar);
                InputCheck typed = count.transform.Find("CountInput").GetComponent<InputCheck>();
                Assert.Equal("2", typed.text);
                Assert.Equal("2", Type(typed, "9"));
                Assert.Equal("1", Type(typed, "1"));
                Player.Click(count.transform.Find("AcceptButton").gameObject);
                Told(count, "受け取り", "「スライムゼリー」を1個受け取りました。");
                Assert.True(FieldWorld.Run(() => reward.gameObject.activeSelf && (bar = reward.GetComponentsInChildren<ItemInfoBar>().FirstOrDefault()) != null
                    && bar.transform.Find("NumLabel").GetComponent<UILabel>().text == "1", 10f), "the reward left was not listed");
                lock (alice.Bag) Assert.Equal(1, alice.Bag.Where(b => b.No == 4001).Sum(b => b.Count));

                // the other sent to the warehouse: the reward garage is empty
                count = Count(reward, bar);
                Player.Click(count.transform.Find("SendStorageButton").gameObject);
                Told(count, "倉庫に送る", "「スライムゼリー」を1個倉庫に送りました。");
                Assert.True(FieldWorld.Run(() => reward.gameObject.activeSelf && !reward.GetComponentsInChildren<ItemInfoBar>().Any(b => b.Bag.itemNo == 4001), 10f),
                    "the reward sent was still listed");
                lock (alice.Bag)
                {
                    Assert.Empty(alice.RewardGarage);
                    Assert.Equal(1, alice.Garage.Where(b => b.No == 4001).Sum(b => b.Count));
                }
                EvolutionBagWindow bag = Object.FindObjectOfType<EvolutionBagWindow>();
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && reward == null && UIManager.MainUIVisible, 5f), "the reward did not close");

                // the stick walks the player into the portal back (EvolutionDungeon portal 0, -8)
                Assert.True(BattleJobTests.Walk(new Vector3(0f, 0f, -8f), () => !NetManager.inst.isLogin, 20f), "the portal was not reached");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the dungeon was not left");
            }
            finally
            {
                (alice.Exp, alice.Level) = (exp, level);
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                lock (alice.Bag)
                {
                    alice.RewardGarage.Clear();
                    alice.Bag.RemoveAll(b => b.No == 4001);
                    alice.Garage.RemoveAll(b => b.No == 4001);
                }
                lock (alice.RoomClears) alice.RoomClears.Clear();
                FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp = 100;
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // with fewer DP than the dungeon costs and a DP repair item (5100, Consts DungeonPointRepairItem) in the bag, OK on the
        // detail opens the DP-short window with the DP left; its back button returns to the detail, whose cancel and the
        // menu's close give the reception back. The item and the 5 DP are put on the server by the test (a new character
        // has neither).
        [Fact]
        public void TryingWithTooFewDpOpensTheDpShortWindow()
        {
            FieldWorld.Enter();
            try
            {
                ItemServer.Hold((5100, 1));
                ItemServer.Alice.Dp = 5;
                EvolutionDungeonDetailMenu detail = Detail();
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(detail.transform.Find("OKButton").gameObject);

                EvolutionDungeonTryFailMenu fail = null;
                Assert.True(FieldWorld.Run(() => (fail = Object.FindObjectOfType<EvolutionDungeonTryFailMenu>()) != null && fail.gameObject.activeInHierarchy
                    && !detail.gameObject.activeSelf, 10f), "the DP-short window did not open");
                FieldWorld.Run(() => false, 0.1f);
                Assert.Equal("挑戦回数:5", fail.transform.Find("TryNumLabel").GetComponent<UILabel>().text);

                Player.Click(TechBattleJobTests.Labelled(fail, "戻る"));
                Assert.True(FieldWorld.Run(() => detail.gameObject.activeSelf && !fail.gameObject.activeSelf, 5f), "the detail did not come back");
                Player.Click(detail.transform.Find("CancelButton").gameObject);
                EvolutionDungeonMainMenu menu = Object.FindObjectOfType<EvolutionDungeonMainMenu>();
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                DungeonSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<DungeonSelectMenu>()) != null && Object.FindObjectOfType<EvolutionDungeonMainMenu>() == null, 5f), "the reception did not come back");
                Player.Click(select.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<DungeonSelectMenu>() == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                ItemServer.Alice.Dp = 100;
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the talk before the dungeon reception (NPC 30), its evolution dungeon, the list to try, the one dungeon: its detail
        static EvolutionDungeonDetailMenu Detail()
        {
            FieldNpc.Talk(30);
            FieldNpc.ReadToTheEnd();
            DungeonSelectMenu select = null;
            Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<DungeonSelectMenu>()) != null, 5f), "the dungeon choice did not open");
            Player.Click(select.transform.Find("EvoDungeonButton").gameObject);

            EvolutionDungeonMainMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<EvolutionDungeonMainMenu>()) != null && Bars(menu).Length > 0, 10f), "the menu did not open");
            Player.Click(menu.transform.Find("TryButton").gameObject);
            Assert.True(FieldWorld.Run(() => Bars(menu).Any(b => b.DungeonInfo != null), 5f), "no dungeon to try");
            EvolutionDungeonMenuBar bar = Assert.Single(Bars(menu));
            Assert.Equal("進化の洞窟", bar.DungeonInfo.dungeon_name);
            Player.Click(bar.gameObject);

            EvolutionDungeonDetailMenu detail = null;
            Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<EvolutionDungeonDetailMenu>()) != null, 5f), "the detail did not open");
            return detail;
        }

        // a reward's bar tapped: its count window in place of the reward window
        static EvolutionRewardItemCountWindow Count(EvolutionRewardWindow reward, ItemInfoBar bar)
        {
            Player.Click(bar.gameObject);
            EvolutionRewardItemCountWindow count = null;
            Assert.True(FieldWorld.Run(() => (count = Object.FindObjectOfType<EvolutionRewardItemCountWindow>()) != null && !reward.gameObject.activeSelf
                && ConnectingDialogBase.Inst == null, 10f), "the count window did not open");
            Assert.Equal("スライムゼリー", count.transform.Find("ItemNameLabel").GetComponent<UILabel>().text);
            return count;
        }

        // a count typed into the count window (a tap, the count, Enter): what the input then reads
        internal static string Type(InputCheck input, string typed)
        {
            Player.Click(input.gameObject);
            input.text = typed;
            Input.SetKey((KeyCode)13, true);
            FieldWorld.Run(() => false, 0.1f);
            Input.SetKey((KeyCode)13, false);
            return input.text;
        }

        // the count window's result told (its title and message), its OK closing it
        static void Told(EvolutionRewardItemCountWindow count, string title, string message)
        {
            OkWindowExec told = null;
            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the result was not told");
            Assert.Equal((title, message), (told.transform.Find("TitleLabel").GetComponent<UILabel>().text, told.transform.Find("MessageLabel").GetComponent<UILabel>().text));
            Player.Click(told.transform.Find("Button").gameObject);
            Assert.True(FieldWorld.Run(() => count == null && told == null, 5f), "the count window did not close");
        }

        static EvolutionDungeonMenuBar[] Bars(EvolutionDungeonMainMenu menu)
        {
            return menu.GetComponentsInChildren<EvolutionDungeonMenuBar>().Where(b => b.gameObject.activeInHierarchy).ToArray();
        }
    }
}

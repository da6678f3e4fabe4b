using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class TechBattleJobTests
    {
        // the battle stage reception of field 1 (NPC 130, type TechBattle) opens the technical battle's room list: nobody
        // recruits, so its one bar says there is no mission; the player's DP (full) is shown; its close gives the field back
        [Fact]
        public void ReceptionListsNoRoomAndClosesBackToTheField()
        {
            FieldWorld.Enter();
            try
            {
                TechBattleRoomSelectMenu menu = RoomList();
                Assert.Equal("テクニカルバトル", menu.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                TechBattleRoomBar bar = Assert.Single(menu.GetComponentsInChildren<TechBattleRoomBar>(), b => b.gameObject.activeSelf);
                Assert.Equal("ミッションなし", bar.transform.Find("CourseLabel").GetComponent<UILabel>().text);
                Assert.Equal("DP\n\n所持 100P", menu.transform.Find("DungeonPointLabel").GetComponent<UILabel>().text);

                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // the room list's ranking lists the battles with the best score the server keeps (none played yet); a battle chosen,
        // its ranking shows the player's own record (no rank, no time) and closes back to the list; the list's back, then the
        // ranking rewards list the battles of the ranking course (none in TechnicalBattle), whose back gives the room list back
        [Fact]
        public void RankingAndRewardsShowThePlayerHasNoRecordYet()
        {
            FieldWorld.Enter();
            try
            {
                TechBattleRoomSelectMenu menu = RoomList();
                Player.Click(menu.transform.Find("RankingButton").gameObject);
                TechBattleRoomCreateBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<TechBattleRoomCreateBar>().FirstOrDefault(b => b.Idx == 0)) != null, 10f), "no battle ranked");
                Assert.Equal("はじまりのバトルステージ", bar.LeftText);
                Assert.Equal("--:--:--", bar.RightText);
                Player.Click(bar.gameObject);

                TechBattleRanking ranking = null;
                Assert.True(FieldWorld.Run(() => (ranking = Object.FindObjectOfType<TechBattleRanking>()) != null
                    && ranking.transform.Find("BestRankLabel").GetComponent<UILabel>().text == "-", 10f), "the ranking did not open");
                Assert.Equal("自己ベスト", ranking.transform.Find("BestTimeTextLabel").GetComponent<UILabel>().text);
                Assert.Equal("--:--:--", ranking.transform.Find("TopRankerBar/TimeLabel").GetComponent<UILabel>().text);
                Player.Click(ranking.transform.Find("CloseButton").gameObject);
                TechBattleRoomCreateMenu list = Object.FindObjectOfType<TechBattleRoomCreateMenu>();
                Assert.True(FieldWorld.Run(() => ranking == null && list.gameObject.activeSelf, 5f), "the ranking did not close");
                Player.Click(list.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf, 5f), "the room list did not come back");

                Player.Click(menu.transform.Find("RankingRewardButton").gameObject);
                TechBattleRankRewardSelectMenu rewards = null;
                NameBar none = null;
                Assert.True(FieldWorld.Run(() => (rewards = Object.FindObjectOfType<TechBattleRankRewardSelectMenu>()) != null
                    && (none = rewards.GetComponentsInChildren<NameBar>().FirstOrDefault()) != null, 10f), "the rewards did not open");
                Assert.Equal("コース選択", rewards.transform.Find("LeftTitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(-1, none.BarIdx);
                Player.Click(rewards.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => rewards == null && menu.gameObject.activeSelf, 5f), "the room list did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // with DP spent and a DP repair item (5100) in the bag, the room list's DP repair opens the repair window with the DP
        // left; its back gives the room list back. The item and the 5 DP are put on the server by the test (a new character has
        // neither).
        [Fact]
        public void DpRepairOpensTheRepairWindowWithTheDpLeft()
        {
            FieldWorld.Enter();
            try
            {
                ItemServer.Hold((5100, 1));
                ItemServer.Alice.Dp = 5;
                TechBattleRoomSelectMenu menu = RoomList();
                Player.Click(menu.transform.Find("DPRepairButton").gameObject);
                TechBattleTryFailMenu repair = null;
                Assert.True(FieldWorld.Run(() => (repair = Object.FindObjectOfType<TechBattleTryFailMenu>()) != null, 5f), "the repair window did not open");
                FieldWorld.Run(() => false, 0.1f);
                Assert.Equal("挑戦回数:5", repair.transform.Find("TryNumLabel").GetComponent<UILabel>().text);
                Player.Click(Labelled(repair, "戻る"));
                Assert.True(FieldWorld.Run(() => repair == null && menu.gameObject.activeSelf, 5f), "the room list did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                ItemServer.Alice.Dp = 100;
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        static TechBattleRoomSelectMenu RoomList()
        {
            FieldNpc.Talk(130);
            FieldNpc.ReadToTheEnd();
            TechBattleRoomSelectMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TechBattleRoomSelectMenu>()) != null
                && menu.GetComponentsInChildren<TechBattleRoomBar>().Any(b => b.gameObject.activeSelf), 10f), "the room list did not open");
            return menu;
        }

        // a DP repair window reads its title, its question and its buttons' labels: the button of that label
        internal static GameObject Labelled(FailInDungeonPointWindow repair, string button)
        {
            Assert.Equal(new[] { "DP回復", "DPを回復しますか？", "回復する", "戻る" }, new[] { "TitleLabel", "MessageLabel", "OKButton/Label", "BackButton/Label" }
                .Select(l => repair.transform.Find(l).GetComponent<UILabel>().text));
            return repair.GetComponentsInChildren<UILabel>().Single(l => l.text == button).transform.parent.gameObject;
        }

        // the room list's "make a room", the first battle listed chosen: its settings (10 DP)
        static TechBattleRoomCreateSettingMenu Settings(TechBattleRoomSelectMenu menu)
        {
            Player.Click(menu.transform.Find("CreateButton").gameObject);
            TechBattleRoomCreateBar bar = null;
            Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<TechBattleRoomCreateBar>().FirstOrDefault(b => b.Idx == 0)) != null, 10f), "no battle listed");
            Assert.Equal("はじまりのバトルステージ", bar.LeftText);
            Player.Click(bar.gameObject);
            TechBattleRoomCreateSettingMenu settings = null;
            Assert.True(FieldWorld.Run(() => (settings = Object.FindObjectOfType<TechBattleRoomCreateSettingMenu>()) != null, 5f), "the settings did not open");
            Assert.Equal("10DP", settings.transform.Find("CostLabel").GetComponent<UILabel>().text);
            return settings;
        }

        // with 5 DP, the settings' "make" asks to recover DP (DPを回復しますか？). Nothing held to recover it with, its OK opens
        // the AC shop's dialog of the DP recovery potion, whose back gives the settings back, working: the back key closes
        // them, and the lists' back and close give the field back. With the potion (5100) held, "make" opens the repair
        // window; the potion chosen, its OK has the server fill the DP and the settings come back: "make" makes the room and
        // takes the player into the battle's field. The potion and the 5 DP are put on the server by the test.
        [Fact]
        public void TooLittleDpGivesTheSettingsBackAfterTheRecovery()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            ItemServer.Alice.Dp = 5;
            try
            {
                TechBattleRoomSelectMenu menu = RoomList();
                TechBattleRoomCreateSettingMenu settings = Settings(menu);
                Player.Click(settings.transform.Find("CreateButton").gameObject);
                OkWindowExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "no DP question");
                Assert.Equal("DPを回復しますか？", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(ask.transform.Find("Button").gameObject);
                AcShopItemBuyDialog shop = AcShopBuy.Shows<AcShopItemBuyDialog>("DP回復薬", 100);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(shop.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => shop == null && settings.gameObject.activeSelf, 5f), "the settings did not come back");

                Input.SetKey(KeyCode.Escape, true);
                Player.RunFrames(1);
                Input.SetKey(KeyCode.Escape, false);
                TechBattleRoomCreateMenu list = null;
                Assert.True(FieldWorld.Run(() => settings == null && (list = Object.FindObjectOfType<TechBattleRoomCreateMenu>()) != null, 5f), "the back key did not close the settings");
                Player.Click(list.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf, 5f), "the room list did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f), "the field was not given back");

                ItemServer.Hold((5100, 1));
                settings = Settings(menu = RoomList());
                Player.Click(settings.transform.Find("CreateButton").gameObject);
                TechBattleTryFailMenu repair = null;
                Assert.True(FieldWorld.Run(() => (repair = Object.FindObjectOfType<TechBattleTryFailMenu>()) != null, 10f), "the repair window did not open");
                Player.Click(repair.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => repair == null && settings.gameObject.activeSelf, 5f), "the settings did not come back");
                Player.Click(settings.transform.Find("CreateButton").gameObject);
                Assert.True(FieldWorld.Run(() => (repair = Object.FindObjectOfType<TechBattleTryFailMenu>()) != null, 10f), "the settings' make button was dead after the repair window's back");
                Player.Click(repair.transform.Find("ItemBar").gameObject);
                EvolutionDungeonItemSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EvolutionDungeonItemSelectMenu>()) != null && select.gameObject.activeSelf
                    && select.GetComponentsInChildren<EvolutionDungeonItemBar>().Length == 1, 5f), "the potion was not listed");
                Player.Click(select.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => repair.gameObject.activeSelf, 5f));
                Assert.Equal("DP回復薬", repair.transform.Find("ItemBar/ItemNameLabel").GetComponent<UILabel>().text);
                Player.Click(repair.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => repair == null && settings.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the settings did not come back");
                Assert.Equal(100, ItemServer.Alice.Dp);

                Player.Click(settings.transform.Find("CreateButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30003 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the battle was not entered");
            }
            finally
            {
                ItemServer.Alice.Dp = 100;
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                ItemServer.Leave();
            }
        }

        // the room list's "make a room" lists the battles of the first course (TechnicalBattle: one); the battle chosen, its
        // settings shown (10 DP), "make" has the server make the room and take the player into the battle's field (30003), where
        // the battle's controller runs with the HUD back, 10 of the 100 DP spent, and its slimes (FieldMonsters of 30003)
        // stand there. Its start button starts the battle; the stick walks the player up to the slimes, and when the last one
        // falls the server ends the battle: its result shows the time played, the same as the player's best (its first clear),
        // and the battle's reward (TechnicalBattle exp 20, money 100); its close takes the player back to the town, where the
        // battle's ranking list shows that time as the best of all, and its ranking the player first, as its top ranker
        [Fact]
        public void MakingARoomTakesThePlayerIntoTheBattle()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (int exp, short level, int money) = (alice.Exp, alice.Level, alice.Money);
            try
            {
                TechBattleRoomSelectMenu menu = RoomList();
                TechBattleRoomCreateSettingMenu settings = Settings(menu);
                Player.Click(settings.transform.Find("CreateButton").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30003 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the battle was not entered");
                Assert.NotNull(Object.FindObjectOfType<TechBattleRoomController>());
                FieldPlayerController slime = BattleJobTests.CameUp("スライム");
                Assert.Equal(90, FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp);

                GameObject start = null;
                Assert.True(FieldWorld.Run(() => (start = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.gameObject)
                    .FirstOrDefault(b => b.name.StartsWith("GameStartButton") && b.activeInHierarchy)) != null, 15f), "no start button");
                Player.Click(start);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no start question");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => TechBattleRoomController.instance.GetState() == UGUI.DungeonController.PvController.PvState.Playing
                    && UIManager.MainUIVisible, 10f), "the battle did not begin");
                Vector3 from = PlayerController.inst.transform.position;
                Assert.True(BattleJobTests.WalkUpTo(slime), "the player did not walk up to the slime");
                Assert.True(Vector3.Distance(from, PlayerController.inst.transform.position) > 3f);
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.DefeatAll("スライム");

                TechBattleResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<TechBattleResultWindow>()) != null
                    && result.transform.Find("Left/RewardListLabel").GetComponent<UILabel>().text != string.Empty, 15f), "no result");
                string time = result.transform.Find("Left/ClearValueLabel").GetComponent<UILabel>().text;
                Assert.Matches("^00:[0-5][0-9]:[0-9][0-9]$", time);
                Assert.Equal(time, result.transform.Find("Left/BestValueLabel").GetComponent<UILabel>().text);
                Assert.Equal("20Exp\n100G\n", result.transform.Find("Left/RewardListLabel").GetComponent<UILabel>().text);
                Assert.Equal(money + 100, alice.Money);
                Player.Click(result.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the battle was not left");

                // back at the reception, the battle's ranking shows the player's record the server keeps: the best time, first
                menu = RoomList();
                Player.Click(menu.transform.Find("RankingButton").gameObject);
                TechBattleRoomCreateBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<TechBattleRoomCreateBar>().FirstOrDefault(b => b.Idx == 0)) != null, 10f), "no battle ranked");
                Assert.Equal(time, bar.RightText);
                Player.Click(bar.gameObject);
                TechBattleRanking ranking = null;
                Assert.True(FieldWorld.Run(() => (ranking = Object.FindObjectOfType<TechBattleRanking>()) != null
                    && ranking.transform.Find("BestTimeLabel").GetComponent<UILabel>().text == time, 10f), "the ranking did not show the best time");
                Assert.Equal("1", ranking.transform.Find("BestRankLabel").GetComponent<UILabel>().text);
                Assert.Equal("Alice", ranking.transform.Find("TopRankerBar/NameLabel").GetComponent<UILabel>().text);
                Assert.Equal(time, ranking.transform.Find("TopRankerBar/TimeLabel").GetComponent<UILabel>().text);
                Player.Click(ranking.transform.Find("CloseButton").gameObject);
                TechBattleRoomCreateMenu list = Object.FindObjectOfType<TechBattleRoomCreateMenu>();
                Assert.True(FieldWorld.Run(() => ranking == null && list.gameObject.activeSelf, 5f), "the ranking did not close");
                Player.Click(list.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf, 5f), "the room list did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                (alice.Exp, alice.Level, alice.Money) = (exp, level, money);
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 4001);
                lock (alice.RoomClears) alice.RoomClears.Clear();
                FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp = 100;
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // another player's room (Gale, on his own client, makes a room of the group battle as the reception makes it and stands
        // in it) is listed with its battle and members; opened, its detail shows the members, and its join (its question
        // answered yes) takes the player's place in it on the server and the player into the battle's field (30003)
        [Fact]
        public void AnotherPlayersRoomIsJoinedFromTheList()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            using var gale = new OtherPlayer("Gale", 30);
            long uid = 0;
            try
            {
                gale.Send(new PvpMakeRoomRequest(30003, 6, 600, 1800, "", "", FieldVsRule.TechnicalBattle, 0, PvpRoomMode.TechnicalBattle, 2, 1, 100, false,
                    PvRuleElement.TeamType.FREE, false, false, false, 0, 8, 0));
                Assert.True(FieldWorld.Run(() => gale.Received(PacketType.PACKET_TYPE_PVP_MAKE_ROOM) != null, 10f), "no room made");
                gale.Send(new PvpListRequest(false, 0, PvpRoomMode.TechnicalBattle, PvRuleElement.TeamType.SEACH_ALL, false));
                Assert.True(FieldWorld.Run(() => gale.Received(PacketType.PACKET_TYPE_PVP_LIST_ROOM) != null, 10f), "no room list");
                var made = new PvpListRoomResponsePacket();
                made.ReadResponse(gale.Received(PacketType.PACKET_TYPE_PVP_LIST_ROOM));
                uid = made.reserve_map_uid;
                gale.Send(new CommandRequestPacket("mapchange", (2100000000L + uid).ToString()));
                Assert.True(FieldWorld.Run(() => gale.Received(PacketType.PACKET_TYPE_MOBFIELDCHANGE) != null, 10f), "Gale did not change field");
                gale.Send(new MobfieldInRequest(false, false, 1, gale.Character.No, (int)uid));
                Assert.True(FieldWorld.Run(() => gale.Character.FieldNo == 30003, 10f), "Gale did not enter his room");

                TechBattleRoomSelectMenu menu = RoomList();
                TechBattleRoomBar bar = Assert.Single(menu.GetComponentsInChildren<TechBattleRoomBar>(), b => b.gameObject.activeSelf);
                Assert.Equal("みんなのバトルステージ 1/6", bar.transform.Find("CategoryLabel").GetComponent<UILabel>().text + " " + bar.transform.Find("MemberLabel").GetComponent<UILabel>().text);
                Player.Click(bar.gameObject);
                TechBattleRoomDetailMenu detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<TechBattleRoomDetailMenu>()) != null
                    && detail.transform.Find("RightTitleLabel").GetComponent<UILabel>().text == "メンバー(1/6)", 10f), "the room's detail did not open");
                Player.Click(detail.transform.Find("JoinButton").gameObject);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "no join question");
                Player.Click(ask.transform.Find("Yes").gameObject);

                OkWindowExec failed = null;
                Assert.True(FieldWorld.Run(() => (failed = Object.FindObjectOfType<OkWindowExec>()) != null || NetManager.inst.channelFieldNo == 30003
                    && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 30f), "the battle was not entered");
                Assert.Null(failed?.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal((uid, 30003), (alice.RoomUid, alice.FieldNo));
            }
            finally
            {
                FieldWorld.ReturnHome();
                if (uid != 0) FieldWorld.Server.RemoveRoom(uid);   // Gale gives it up
                FieldWorld.Leave();
            }
        }
    }
}

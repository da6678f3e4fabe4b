using System.Linq;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ChalDungeonJobTests
    {
        // the dungeon reception of field 1 (NPC 30) offers the evolution and the challenge dungeons; its close gives the field
        // back
        [Fact]
        public void DungeonReceptionOffersBothDungeonsAndClosesBackToTheField()
        {
            FieldWorld.Enter();
            try
            {
                DungeonSelectMenu menu = Reception();
                Assert.Equal(30, menu.npcElement.npcNo);
                Assert.Equal("チャレンジダンジョン", menu.transform.Find("ChallengeDungeonButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("進化ダンジョン", menu.transform.Find("EvoDungeonButton/Label").GetComponent<UILabel>().text);

                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<DungeonSelectMenu>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f),
                    "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // the challenge dungeon's menu lists no open room (nobody recruits), the player makes one: the normal dungeons, the
        // first dungeon of ChallengeDungeon (10 DP), its room made; the server takes the player into the dungeon's first floor
        // (ChallengeDungeonFloor: field 30001), where the dungeon's controller runs with the HUD back, 10 of the 100 DP spent;
        // its start button has the server start the room, whose start notice begins the floor's play; the floor's slimes
        // (FieldMonsters of its mob_field_no1) stand there and fall to the attack key. The floor cleared, the portal to the next
        // floor (ChallengeDungeonFloor dest_floor1: 2) comes up at the dungeon's portal place; the stick walks the player into it,
        // onto floor 2 (field 30005), whose slime falls too: the dungeon is cleared, and the portal to the final floor (999, the
        // rewards' floor 30006) takes the player to the reward boxes of the two floors, 5 m apart; a box's talk key shows its
        // rewards, not judged yet ("???"); the judge item judges them (no failure told, their names shown); opened, it shows the
        // drops of its floor's slimes, which its accept button puts into the bag (the gain told, the bag beside the box shows
        // them); the other box is opened for the dungeon's fee and its drop sent to the warehouse (told under the window's
        // title); the portal back takes the player home
        [Fact]
        public void MakingAChallengeDungeonRoomTakesThePlayerToItsFirstFloor()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            (int exp, short level, int money) = (alice.Exp, alice.Level, alice.Money);
            try
            {
                MakeRoom();

                // the HUD's exit button (its text the string table's) asks; yes takes the player back to the town
                GameObject exit = null;
                Assert.True(FieldWorld.Run(() => (exit = Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject).activeInHierarchy, 10f), "no exit button");
                string label = StringTable.GetStringTable(StringTable.TableData.UI_Exit);
                Assert.NotEqual(string.Empty, label);
                Assert.Equal(label, exit.GetComponentInChildren<UnityEngine.UI.Text>().text);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UGUI.DungeonController.CountPanel>() != null, 5f), "the room does not wait for its members");

                StartRoom();
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                Assert.StartsWith("<color=#FFA040>5Exp</color>", BattleJobTests.Defeat("スライム"));
                BattleJobTests.DefeatAll("スライム");

                Assert.Equal(2, NextFloor());
                Assert.True(FieldWorld.Run(() => CDgnController.m_inst.NowFloorElement.floor_id == 2
                    && CDgnController.m_inst.State == UGUI.DungeonController.PvController.PvState.Playing, 10f), "floor 2's play did not begin");
                Assert.Equal(30005, NetManager.inst.channelFieldNo);
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.CameUp("スライム");
                BattleJobTests.DefeatAll("スライム");
                Assert.True(FieldWorld.Run(() => CDgnController.m_inst.State == UGUI.DungeonController.PvController.PvState.End, 10f), "the dungeon was not cleared");

                Assert.Equal(999, NextFloor());
                Assert.Equal(30006, NetManager.inst.channelFieldNo);
                NPCController[] boxes = null;
                Assert.True(FieldWorld.Run(() => (boxes = Object.FindObjectsOfType<NPCController>().Where(n => n.NpcElement.npcNo == 637).ToArray()).Length == 2, 15f), "no reward boxes");
                Assert.True(Vector3.Distance(boxes[0].transform.position, boxes[1].transform.position) >= 5f, "the boxes stand on one spot");   // Consts CalleDunRewardSpace
                FieldNpc.Talk(637);
                ChallengeDungeonRewardWindow reward = null;
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<ChallengeDungeonRewardWindow>()) != null
                    && reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>().Length > 0, 10f), "the rewards were not shown");
                Assert.Equal("報酬", reward.transform.Find("LeftTitleLabel").GetComponent<UILabel>().text);
                Assert.All(reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>(), b => Assert.Equal("???", b.transform.Find("NameLabel").GetComponent<UILabel>().text));

                // the judge button, with no judge item held (Consts RewardJudgeItemNo), offers to buy one: the AC shop's 鑑定の
                // 書 (a product of the shop's pages) for 100 coins; back ends the judge and the rewards, the box's talk key
                // shows them again
                Player.Click(reward.transform.Find("JudgeButton").gameObject);
                ChallengeDungeonJudgeWindow judge = null;
                Assert.True(FieldWorld.Run(() => (judge = Object.FindObjectOfType<ChallengeDungeonJudgeWindow>()) != null, 5f), "no judge window");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(judge.transform.Find("JudgeButton").gameObject);
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<ChallengeDungeonJudgeItemBuyDialog>("鑑定の書", 100));
                Assert.True(FieldWorld.Run(() => judge == null && reward == null, 5f), "the judge did not end");

                // the judge item held (given, as if bought), the judge button and the judge window's have the server judge the
                // boxes (the item spent): the judge and the rewards close with no failure told; shown again, the rewards read
                // their names
                alice.Give(5136, 1);
                FieldNpc.Talk(637);
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<ChallengeDungeonRewardWindow>()) != null
                    && reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>().Length > 0 && ConnectingDialogBase.Inst == null, 10f), "the rewards were not shown again");
                Player.Click(reward.transform.Find("JudgeButton").gameObject);
                Assert.True(FieldWorld.Run(() => (judge = Object.FindObjectOfType<ChallengeDungeonJudgeWindow>()) != null, 5f), "no judge window");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(judge.transform.Find("JudgeButton").gameObject);
                Assert.True(FieldWorld.Run(() => judge == null && reward == null || Object.FindObjectOfType<OkWindowExec>() != null, 10f), "the judge did not end");
                Assert.Null(Object.FindObjectOfType<OkWindowExec>()?.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.DoesNotContain(alice.Bag, b => b.No == 5136);
                FieldNpc.Talk(637);
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<ChallengeDungeonRewardWindow>()) != null
                    && reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>().Length > 0 && ConnectingDialogBase.Inst == null, 10f), "the judged rewards were not shown");
                Assert.All(reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>(), b => Assert.StartsWith("スライムゼリー x ", b.transform.Find("NameLabel").GetComponent<UILabel>().text));

                // the box opened (the room's first: no fee) shows the floor's drops; all of them go into the bag
                Player.Click(reward.transform.Find("OpenButton").gameObject);
                ChallengeDungeonRewardOpenWindow open = null;
                Assert.True(FieldWorld.Run(() => (open = Object.FindObjectOfType<ChallengeDungeonRewardOpenWindow>()) != null
                    && open.transform.Find("OpenFeeLabel").GetComponent<UILabel>().text == "0G", 10f), "the box's fee was not shown");
                Player.Click(open.transform.Find("OpenButton").gameObject);
                OkWindowExec opened = null;
                Assert.True(FieldWorld.Run(() => (opened = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the opening was not told");
                Assert.Equal("報酬を開けました。", opened.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(opened.transform.Find("Button").gameObject);
                ChallengeDungeonRewardBoxWindow box = null;
                ChallengeDungeonRewardBoxItemBar drop = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<ChallengeDungeonRewardBoxWindow>()) != null
                    && (drop = box.GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>().FirstOrDefault()) != null, 10f), "the box's items were not shown");
                Assert.Equal("スライムゼリー", drop.transform.Find("NameLabel").GetComponent<UILabel>().text);
                string count = drop.transform.Find("NumLabel").GetComponent<UILabel>().text;
                Player.Click(box.transform.Find("AcceptButton").gameObject);
                ChallengeDungeonRewardAllAcceptWindow gained = null;
                Assert.True(FieldWorld.Run(() => (gained = Object.FindObjectOfType<ChallengeDungeonRewardAllAcceptWindow>()) != null, 10f), "the gain was not told");
                Assert.Equal("報酬をすべて受け取りました。", gained.transform.Find("TextLabel").GetComponent<UILabel>().text);
                Assert.Equal("・スライムゼリー x" + count + "\n", gained.transform.Find("Disp/BarWindow/AcceptTextLabel").GetComponent<UILabel>().text);
                Player.Click(gained.transform.Find("OkButton").gameObject);
                ChallengeDungeonRewardBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ChallengeDungeonRewardBagWindow>()) != null && bag.gameObject.activeInHierarchy
                    && bag.GetComponentsInChildren<ItemInfoBar>().Any(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text == "スライムゼリー")
                    && box.GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>().All(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text != "スライムゼリー"), 10f),
                    "the gain did not go from the box into the bag");
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && box == null && reward == null && UIManager.MainUIVisible, 5f), "the rewards did not close");

                // the other box costs the dungeon's fee (ChallengeDungeon open_fee), taken from the money; its drop goes to the warehouse
                alice.Money = 1000;
                FieldNpc.Talk(boxes[1]);
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<ChallengeDungeonRewardWindow>()) != null
                    && reward.GetComponentsInChildren<ChallengeDungeonRewardItemBar>().Length > 0, 10f), "the other box's rewards were not shown");
                Player.Click(reward.transform.Find("OpenButton").gameObject);
                Assert.True(FieldWorld.Run(() => (open = Object.FindObjectOfType<ChallengeDungeonRewardOpenWindow>()) != null
                    && open.transform.Find("OpenFeeLabel").GetComponent<UILabel>().text == "100G", 10f), "the other box's fee was not shown");
                Player.Click(open.transform.Find("OpenButton").gameObject);
                Assert.True(FieldWorld.Run(() => (opened = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the opening was not told");
                Assert.Equal(900, alice.Money);
                Player.Click(opened.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<ChallengeDungeonRewardBoxWindow>()) != null
                    && (drop = box.GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>().FirstOrDefault()) != null, 10f), "the other box's items were not shown");
                count = drop.transform.Find("NumLabel").GetComponent<UILabel>().text;
                Player.Click(drop.gameObject);
                ChallengeDungeonRewardAcceptWindow accept = null;
                Assert.True(FieldWorld.Run(() => (accept = Object.FindObjectOfType<ChallengeDungeonRewardAcceptWindow>()) != null, 10f), "the drop's taking did not open");
                // more typed than the box holds reads what it holds
                Assert.Equal(count, EvoDungeonJobTests.Type(accept.transform.Find("CountInput").GetComponent<InputCheck>(), "99"));
                Player.Click(accept.transform.Find("WarehouseButton").gameObject);
                Assert.True(FieldWorld.Run(() => (opened = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the taking was not told");
                Assert.Equal("「スライムゼリー」を" + count + "個受け取りました。", opened.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal("報酬の受け取り", opened.transform.Find("TitleLabel").GetComponent<UILabel>().text);     // the window's title, not 失敗
                Assert.Contains(alice.Garage, g => g.No == 4001);
                Player.Click(opened.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ChallengeDungeonRewardBagWindow>()) != null && bag.gameObject.activeInHierarchy
                    && box.GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>().All(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text != "スライムゼリー"), 10f),
                    "the drop did not leave the box");
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && box == null && reward == null && UIManager.MainUIVisible, 5f), "the rewards did not close");

                // the portal back (ChallengeDungeon portal 0, 12)
                Assert.True(BattleJobTests.Walk(new Vector3(0f, 0f, 12f), () => !NetManager.inst.isLogin, 20f), "the portal was not reached");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the dungeon was not left");
            }
            finally
            {
                (alice.Exp, alice.Level, alice.Money) = (exp, level, money);
                alice.Dp = 100;
                lock (alice.RoomClears) alice.RoomClears.Clear();
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 4001 || b.No == 5136);
                lock (alice.Bag) alice.Garage.RemoveAll(b => b.No == 4001);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the challenge dungeon menu's DP repair with DP spent (40 left) and no repair item: the menu says so, and its OK opens the
        // AC shop's dialog of the DP recovery potion (the web API's dp_repair product: 100 coins; the account holds none); buy
        // asks whether to buy coins (no), back gives the menu back. The potion waiting in the shop mail box (bought before): the
        // same repair takes it into the bag and asks to use it; yes opens the repair window with it, whose OK has the server
        // fill the DP with it; the menu comes back, its close gives the field back (input on, the HUD shown)
        [Fact]
        public void DpRepairOffersTheAcShopsPotionAndUsesTheOneBought()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.Dp = 40;
            try
            {
                Player.Click(Reception().transform.Find("ChallengeDungeonButton").gameObject);
                ChallengeDungeonMainMenuWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ChallengeDungeonMainMenuWindow>()) != null
                    && Bars(window).Length == 1 && window.transform.Find("DPRepairButton").GetComponent<Collider>().enabled, 10f), "no DP repair");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("DPRepairButton").gameObject);
                OkWindowExec lack = null;
                Assert.True(FieldWorld.Run(() => (lack = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the lack was not told");
                Assert.Equal("DPを回復するアイテムを持っていません。", lack.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(lack.transform.Find("Button").gameObject);

                AcShopItemBuyDialog shop = AcShopBuy.Shows<AcShopItemBuyDialog>("DP回復薬", 100);
                Assert.False(window.gameObject.activeSelf);
                Assert.Equal("商会専用マップのDPを回復する", shop.transform.Find("m_BuyItemDetailLabel").GetComponent<UILabel>().text);
                AcShopBuy.AsksForCoinsAndGoesBack(shop);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<AcShopItemBuyMenu>() == null && window.gameObject.activeInHierarchy
                    && ConnectingDialogBase.Inst == null, 5f), "the menu did not come back");
                Assert.Equal(40, alice.Dp);

                lock (alice.ShopMails) alice.ShopMails.Add(new GameServer.ShopMail { No = 78, ItemNo = 5100, Count = 1 });
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("DPRepairButton").gameObject);
                Assert.True(FieldWorld.Run(() => (lack = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the lack was not told");
                Player.Click(lack.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the potion was not offered");
                Assert.Equal("すでに持っています。使用しますか？\n\nDP回復薬", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Contains(alice.Bag, b => b.No == 5100);
                Player.Click(ask.transform.Find("Yes").gameObject);
                ChallengeDungeonTryFailMenu repair = null;
                Assert.True(FieldWorld.Run(() => (repair = Object.FindObjectOfType<ChallengeDungeonTryFailMenu>()) != null && repair.gameObject.activeInHierarchy, 5f), "the repair window did not open");
                FieldWorld.Run(() => false, 0.2f);
                Assert.Equal("DP回復薬", repair.transform.Find("ItemBar/ItemNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("挑戦回数:40", repair.transform.Find("TryNumLabel").GetComponent<UILabel>().text);
                Player.Click(TechBattleJobTests.Labelled(repair, "回復する"));
                Assert.True(FieldWorld.Run(() => repair == null && window.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the menu did not come back");
                Assert.Equal(100, alice.Dp);
                Assert.DoesNotContain(alice.Bag, b => b.No == 5100);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                alice.Dp = 100;
                lock (alice.ShopMails) alice.ShopMails.Clear();
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 5100);
                FieldWorld.Leave();
            }
        }

        // the reception's challenge dungeon, no open room, a room made of the normal dungeons' first (10 DP): the player is
        // taken into its first floor (ChallengeDungeonFloor: field 30001), where the controller runs with the HUD back
        static void MakeRoom()
        {
            Player.Click(Reception().transform.Find("ChallengeDungeonButton").gameObject);
            ChallengeDungeonMainMenuWindow window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ChallengeDungeonMainMenuWindow>()) != null
                && Bars(window).Length == 1, 10f), "the challenge dungeon menu did not open");
            Assert.Equal("募集中の部屋がありません。", Bars(window)[0].NameLabel.text);

            Player.Click(window.transform.Find("CreateButton").gameObject);
            Assert.True(FieldWorld.Run(() => Bars(window).Length == 1 && Bars(window)[0].NameLabel.text == "通常ダンジョン", 5f), "no dungeon kinds");
            FieldWorld.Run(() => false, 0.1f);
            Player.Click(Bars(window)[0].gameObject);
            Assert.True(FieldWorld.Run(() => Bars(window).Length == 1 && Bars(window)[0].DungeonInfo != null, 5f), "no dungeons");
            Assert.Equal("\nはじまりの迷宮", Bars(window)[0].NameLabel.text);     // under its kind's tag
            FieldWorld.Run(() => false, 0.1f);
            Player.Click(Bars(window)[0].gameObject);

            ChallengeDungeonCreateMenu create = null;
            Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<ChallengeDungeonCreateMenu>()) != null, 5f), "the room making did not open");
            Assert.Equal("10DP", create.transform.Find("UseDPValLabel").GetComponent<UILabel>().text);
            Player.Click(create.transform.Find("CreateButton").gameObject);

            Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30001 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                && UIManager.MainUIVisible, 30f), "the dungeon was not entered");
            Assert.Equal("はじまりの迷宮", SceneManager.currentField.field_jname);
            Assert.NotNull(CDgnController.m_inst);
            Assert.Equal(90, FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp);
        }

        // the start button (the room maker's) asks; yes has the server start the room now: the floor's play begins
        static void StartRoom()
        {
            GameObject start = null;
            Assert.True(FieldWorld.Run(() => (start = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.gameObject)
                .FirstOrDefault(b => b.name.StartsWith("GameStartButton") && b.activeInHierarchy)) != null, 5f), "no start button");
            string label = StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_START_BUTTON);
            Assert.NotEqual(string.Empty, label);
            Assert.Equal(label, start.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Player.Click(start);
            YesNoExec ask = null;
            Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no start question");
            Player.Click(ask.transform.Find("Yes").gameObject);
            Assert.True(FieldWorld.Run(() => CDgnController.m_inst.State == UGUI.DungeonController.PvController.PvState.Playing && UIManager.MainUIVisible
                && Object.FindObjectOfType<UGUI.DungeonController.CountPanel>() != null, 10f), "the floor's play did not begin");   // its time counts
        }

        // a floor whose time ran out (the server's clock past the room's 1800 s) ends without its clear: the server tells it, the
        // floor's play is over, its last slimes' fall puts up no portal and counts no clear; the HUD's exit button, asked, takes
        // the player home
        [Fact]
        public void AFloorWhoseTimeRanOutEndsUncleared()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            (int exp, short level) = (alice.Exp, alice.Level);
            try
            {
                MakeRoom();
                StartRoom();
                FieldWorld.Server.ClockAhead = System.TimeSpan.FromSeconds(1800 + 5);
                Assert.True(FieldWorld.Run(() => CDgnController.m_inst.State == UGUI.DungeonController.PvController.PvState.End, 10f), "the room's time did not run out");
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.DefeatAll("スライム");
                Assert.False(FieldWorld.Run(() => Object.FindObjectsOfType<ChallengeDungeonPortalController>().Any(p => p.ToFloorId > 0), 3f), "a portal came up");
                Assert.Empty(alice.RoomClears);

                Player.Click(Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no exit question");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the dungeon was not left");
            }
            finally
            {
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                (alice.Exp, alice.Level) = (exp, level);
                alice.Dp = 100;
                lock (alice.RoomClears) alice.RoomClears.Clear();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the portal a cleared floor put up: the stick walks the player into it, onto its floor; the floor it led to
        static int NextFloor()
        {
            ChallengeDungeonPortalController portal = null;
            Assert.True(FieldWorld.Run(() => (portal = Object.FindObjectsOfType<ChallengeDungeonPortalController>().FirstOrDefault(p => p.ToFloorId > 0)) != null, 10f),
                "no portal to the next floor");
            int floor = portal.ToFloorId;
            Assert.True(BattleJobTests.Walk(portal.transform.position, () => !NetManager.inst.isLogin, 20f), "the portal was not reached");
            Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 30f), "the floor was not entered");
            return floor;
        }

        // talks to the dungeon reception: its choice of dungeons
        static DungeonSelectMenu Reception()
        {
            FieldNpc.Talk(30);
            FieldNpc.ReadToTheEnd();
            DungeonSelectMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<DungeonSelectMenu>()) != null, 5f), "the dungeon choice did not open");
            Assert.False(UIManager.MainUIVisible);
            return menu;
        }

        static ChallengeDungeonMenuBar[] Bars(ChallengeDungeonMainMenuWindow window)
        {
            return window.GetComponentsInChildren<ChallengeDungeonMenuBar>().Where(b => b.gameObject.activeInHierarchy).ToArray();
        }
    }
}

using System.Linq;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class DefenseJobTests
    {
        // the defense acceptance NPC shows the player's join tickets and lists the open defense rooms of its own missions, with
        // their members: rooms other players made, which the server keeps (Rex's of this NPC's mission, with Sid in it; Uma's of
        // another NPC's mission)
        [Fact]
        public void DefenseNpcListsTheRoomsOfItsMissions()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_defense"));
            GameServer.Character[] players = new[] { "Rex", "Sid", "Uma", "Vic", "Wes" }.Select(name =>
            {
                int no;
                FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = name, Level = 20 }, 5, out no);
                return FieldWorld.Server.Accounts.FindCharacter(no);
            }).ToArray();
            GameServer.Room[] rooms = new[] { (1, players.Take(2)), (2, players.Skip(2)) }.Select(r =>
            {
                var room = new GameServer.Room { MapNo = 1, MaxJoin = 4, DurationSec = 600, WaitSec = 60, Comment = "", Password = "", Name = "",
                    Mode = (int)PvpRoomMode.Defense, MissionNo = r.Item1, OwnerNo = r.Item2.First().No, LvMin = 1, LvMax = 999 };
                room.Members.AddRange(r.Item2);
                FieldWorld.Server.AddRoom(room);
                return room;
            }).ToArray();
            DefenseTopWindow window = null;
            try
            {
                NpcTalk.To(171);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<DefenseTopWindow>()) != null
                    && window.GetComponentsInChildren<DefenseRoomBar>().Any(b => b.element != null), 10f));
                DefenseRoomBar[] bars = window.GetComponentsInChildren<DefenseRoomBar>().Where(b => b.element != null).ToArray();
                DefenseRoomBar bar = Assert.Single(bars, b => b.element.Value.room_uid == rooms[0].Uid);
                Assert.DoesNotContain(bars, b => b.element.Value.room_uid == rooms[1].Uid);
                Assert.Equal("砦の防衛", bar.transform.Find("_roomNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("2/4", bar.transform.Find("_memberLabel").GetComponent<UILabel>().text);
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET_TIME), 3),
                    window.transform.Find("_joinTicketTimeLabel").GetComponent<UILabel>().text);

                // the ranking: this week's, of the missions' first scale, and its close gives the list back
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_RANKING), window.transform.Find("_rankingButton/Label").GetComponent<UILabel>().text);
                Player.Click(window.transform.Find("_rankingButton").gameObject);
                DefenseRankingTopWindow ranking = null;
                Assert.True(FieldWorld.Run(() => (ranking = Object.FindObjectOfType<DefenseRankingTopWindow>()) != null && ranking.gameObject.activeInHierarchy, 10f), "no ranking");
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)5758), ranking.transform.Find("_spanButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("ヘルファイア", ranking.transform.Find("_courseButton/Label").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && ranking.GetComponentsInChildren<DefenseRankingKindBar>().Length > 0, 10f), "no bars");
                Assert.Equal(new[] { "砦の防衛" }, ranking.GetComponentsInChildren<DefenseRankingKindBar>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.GetComponentInChildren<UILabel>().text).ToArray());
                Player.Click(ranking.transform.Find("_closeButton").gameObject);
                Assert.True(FieldWorld.Run(() => ranking == null && (window = Object.FindObjectOfType<DefenseTopWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (bar = window.GetComponentsInChildren<DefenseRoomBar>().FirstOrDefault(b => b.element != null && b.element.Value.room_uid == rooms[0].Uid)) != null, 10f), "the list did not come back");

                // Rex's room tapped: its details and join; yes takes the player into the room, one of its members
                Player.Click(bar.gameObject);
                DefenseJoinWindow join = null;
                Assert.True(FieldWorld.Run(() => (join = Object.FindObjectOfType<DefenseJoinWindow>()) != null && join.gameObject.activeInHierarchy
                    && ConnectingDialogBase.Inst == null, 10f), "no room details");
                Assert.Equal("砦の防衛", join.transform.Find("_leftTitleLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.Defense_Window_JoinButton), join.transform.Find("_joinButton/Label").GetComponent<UILabel>().text);
                Player.Click(join.transform.Find("_joinButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the join was not asked");
                Player.Click(sure.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => DefenseController.instance != null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && SceneManager.roomDetailInfo.HasValue && SceneManager.roomDetailInfo.Value.room_uid == rooms[0].Uid, 30f), "the room was not entered");
                lock (rooms[0].Members) Assert.Contains(Items.ItemServer.Alice, rooms[0].Members);
            }
            finally
            {
                foreach (GameServer.Room room in rooms) FieldWorld.Server.RemoveRoom(room.Uid);   // their makers give them up
                if (window != null) window.OnBackKey();
                foreach (DefenseAcceptanceMode mode in Object.FindObjectsOfType<DefenseAcceptanceMode>()) Object.Destroy(mode.gameObject);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the defense NPC's room creation offers the missions of its shop (Defense.json); the one chosen, its settings are
        // confirmed with the room's summary (3 more members), the server makes the room of that mission and takes the player
        // into it: the defense room runs, with the HUD's exit button
        [Fact]
        public void DefenseNpcMakesARoomOfItsMission()
        {
            FieldWorld.Enter();
            DefenseAcceptanceMode mode = null;
            GameServer.Character alice = Items.ItemServer.Alice;
            (int exp, short level, int money) = (alice.Exp, alice.Level, alice.Money);
            try
            {
                mode = MakeARoom();
                long made = Items.ItemServer.Alice.RoomUid;

                // the exit button's yes leaves the room for the town: the HUD is the town's again, not the room's PvP layout, and
                // the room its only member left is no longer listed
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject);
                YesNoExec question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no question");
                Player.Click(question.transform.Find("Yes").gameObject);
                FieldWorld.Run(() => !NetManager.inst.isLogin, 10f);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 30f), "the room was not left");
                Assert.True(DefenseController.instance == null, "still in the room");
                Assert.False(UIManager.pvpPanelActive);
                Object.Destroy(mode.gameObject);
                NpcTalk.To(171);
                DefenseTopWindow top = null;
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Assert.DoesNotContain(top.GetComponentsInChildren<DefenseRoomBar>(), b => b.element != null && b.element.Value.room_uid == made);
                mode = Object.FindObjectOfType<DefenseAcceptanceMode>();
                top.OnBackKey();
                Object.Destroy(mode.gameObject);

                // a room made again is played to its end: in the defense's field (30007) its attackers, two slimes, come up; the
                // leader's start button starts the battle, and when the player has defeated both the server ends it. The result
                // shows the defense, the team's score (2 defeats x 100 and the cleared mission's 500), its rank S and that rank's
                // reward (DefenseReward: 100 exp, 10 job exp, a slime jelly into the bag); switched, the ranking shows the
                // player's team on top; its close takes the player back to the town
                mode = MakeARoom();
                Assert.Equal(30007, NetManager.inst.channelFieldNo);
                FieldPlayerController slime = FieldBattle.BattleJobTests.CameUp("スライム");
                GameObject start = null;
                Assert.True(FieldWorld.Run(() => (start = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.gameObject)
                    .FirstOrDefault(b => b.name.StartsWith("GameStartButton") && b.activeInHierarchy)) != null, 15f), "no start button");
                Player.Click(start);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no start question");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => DefenseController.instance.GetState() == UGUI.DungeonController.PvController.PvState.Playing
                    && UIManager.MainUIVisible, 10f), "the battle did not begin");
                Assert.True(FieldBattle.BattleJobTests.WalkUpTo(slime), "the player did not walk up to the slime");
                Assert.True(FieldBattle.FieldPalette.Fill(), "the palette was not filled");
                FieldBattle.BattleJobTests.DefeatAll("スライム");

                DefenseRewardWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<DefenseRewardWindow>()) != null, 15f), "no result");
                FieldWorld.Run(() => false, 0.2f);
                Assert.Equal("砦の防衛", result.transform.Find("_defenseNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("700", result.transform.Find("_scoreValueLabel").GetComponent<UILabel>().text);
                Assert.Equal("pvp_s", result.transform.Find("_rankSprite").GetComponent<UISprite>().spriteName);
                Assert.Equal("100Exp\n10Jexp\n\nスライムゼリー ×1\n", result.transform.Find("_rewardValueLabel").GetComponent<UILabel>().text.Replace("\r", ""));
                Assert.Equal(new[] { "ベーススコア 200", "侵攻軍の撃退 500" }, result.GetComponentsInChildren<DefenseRewardScoreBar>().Select(b =>
                    b.transform.Find("_nameLabel").GetComponent<UILabel>().text + " " + b.transform.Find("_valueLabel").GetComponent<UILabel>().text));
                lock (alice.Bag) Assert.Contains(alice.Bag, b => b.No == 4001);
                Player.Click(result.transform.Find("_switchButton").gameObject);
                Assert.True(FieldWorld.Run(() => result.transform.Find("RankingPage").gameObject.activeInHierarchy, 5f), "the ranking was not shown");
                Assert.Equal("Alice 700", result.transform.Find("RankingPage/_topTeamRankBar/_leaderNameLabel").GetComponent<UILabel>().text
                    + " " + result.transform.Find("RankingPage/_topTeamRankBar/_scoreLabel").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("_closeButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the battle was not left");
                Assert.True(DefenseController.instance == null, "still in the room");

                // the battle took one of the 3 join tickets; with none left (the other two spent on the server), the room making
                // tells it (the ticket recovery) and offers the AC shop's ticket recovery (the web API's dp_repair product 5120: 100 coins; the account
                // holds none): buy asks whether to buy coins (no), back gives the room's settings back, whose close the list
                Assert.Equal(1, alice.DefenseStaminaSpent);
                alice.DefenseStaminaSpent = 3;
                foreach (DefenseAcceptanceMode left in Object.FindObjectsOfType<DefenseAcceptanceMode>()) Object.Destroy(left.gameObject);
                FieldWorld.Run(() => false, 0.2f);
                DefenseCreateDetailWindow detail = AskForARoom(out mode);
                OkWindowExec lack = null;
                Assert.True(FieldWorld.Run(() => (lack = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the lack was not told");
                Assert.Equal("参戦証回復", lack.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(lack.transform.Find("Button").gameObject);
                AcShopItemBuyDialog shop = AcShopBuy.Shows<AcShopItemBuyDialog>("参戦証回復薬", 100);
                Assert.Equal("防衛戦の参戦証を全回復する", shop.transform.Find("m_BuyItemDetailLabel").GetComponent<UILabel>().text);
                AcShopBuy.AsksForCoinsAndGoesBack(shop);
                Assert.True(FieldWorld.Run(() => detail.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 5f), "the settings did not come back");
                Player.Click(detail.transform.Find("_closeButton").gameObject);
                DefenseCreateWindow create = null;
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<DefenseCreateWindow>()) != null && create.gameObject.activeInHierarchy, 5f), "the missions did not come back");
                Assert.Equal(3, alice.DefenseStaminaSpent);
                Player.Click(create.transform.Find("_closeButton").gameObject);
                top = null;
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null && top.gameObject.activeInHierarchy, 10f), "the list did not come back");
                top.OnBackKey();
                Object.Destroy(mode.gameObject);

                // with the recovery item in the bag (the test gives it), the list's ticket button opens the tickets' recovery (none
                // left); the item chosen and used, the server fills the tickets and takes the item; the list shows them full
                alice.Give(5120, 1);
                FieldWorld.Run(() => false, 0.2f);
                NpcTalk.To(171);
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "no list");
                mode = Object.FindObjectOfType<DefenseAcceptanceMode>();
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(top.transform.Find("_ticketButton").gameObject);
                DefenseStaminaChargeWindow charge = null;
                Assert.True(FieldWorld.Run(() => (charge = Object.FindObjectOfType<DefenseStaminaChargeWindow>()) != null && charge.gameObject.activeInHierarchy, 10f), "no recovery");
                Assert.Equal("参戦証 残り0", charge.transform.Find("_staminaRemainLabel").GetComponent<UILabel>().text);
                Player.Click(charge.transform.Find("_selectButton").gameObject);
                DefenseStaminaItemSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<DefenseStaminaItemSelectWindow>()) != null, 5f), "no item choice");
                Assert.Equal("参戦証回復薬", select.transform.Find("Deteil/ItemNameLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(select.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => select == null && charge.gameObject.activeInHierarchy, 5f), "the recovery did not come back");
                Assert.Equal("参戦証回復薬", charge.transform.Find("_selectButton/_selectRoot/_itemNameLabel").GetComponent<UILabel>().text);
                Player.Click(charge.transform.Find("_chargeButton").gameObject);
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the recovery was not told");
                Assert.Equal("参戦証が回復しました。", done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(0, alice.DefenseStaminaSpent);
                lock (alice.Bag) Assert.DoesNotContain(alice.Bag, b => b.No == 5120);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null && top.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && top.transform.Find("_joinTicketTimeLabel").GetComponent<UILabel>().text == string.Format(StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET_TIME), 3), 10f),
                    "the list did not come back with the tickets");
                top.OnBackKey();
                Object.Destroy(mode.gameObject);
            }
            finally
            {
                alice.DefenseStaminaSpent = 0;
                alice.DefenseStaminaItemUses = 0;
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 5120);
                (alice.Exp, alice.Level, alice.Money) = (exp, level, money);
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 4001);
                lock (alice.RoomClears) alice.RoomClears.Clear();
                lock (FieldWorld.Server.DefensePlays) FieldWorld.Server.DefensePlays.Clear();
                foreach (DefenseAcceptanceMode left in Object.FindObjectsOfType<DefenseAcceptanceMode>()) Object.Destroy(left.gameObject);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the defense NPC's room creation: its mission, its settings confirmed with the room's summary (3 more members); the
        // server makes the room and takes the player into it, with the HUD's exit button
        static DefenseAcceptanceMode MakeARoom()
        {
            DefenseAcceptanceMode mode;
            AskForARoom(out mode);
            Assert.True(FieldWorld.Run(() => DefenseController.instance != null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                && UIManager.MainUIVisible, 30f), "the room was not entered");
            Assert.True(FieldWorld.Run(() => UIManager.existExitButton, 10f));
            return mode;
        }

        // the NPC's room creation up to the confirmation's yes; the room's settings
        static DefenseCreateDetailWindow AskForARoom(out DefenseAcceptanceMode mode)
        {
            NpcTalk.To(171);
            DefenseTopWindow top = null;
            Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null, 10f));
            mode = Object.FindObjectOfType<DefenseAcceptanceMode>();
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(top.transform.Find("_createButton").gameObject);
            DefenseCreateWindow create = null;
            Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<DefenseCreateWindow>()) != null && create.gameObject.activeSelf, 10f));
            DefenseKindBar bar = Assert.Single(create.GetComponentsInChildren<DefenseKindBar>());
            Assert.Equal("砦の防衛", bar.transform.Find("_nameLabel").GetComponent<UILabel>().text);
            Player.Click(create.transform.Find("_createButton").gameObject);
            DefenseCreateDetailWindow detail = null;
            Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<DefenseCreateDetailWindow>()) != null && detail.gameObject.activeSelf, 10f));
            Assert.Equal("砦の防衛", detail.transform.Find("_leftTitleLabel").GetComponent<UILabel>().text);
            Player.Click(detail.transform.Find("_createButton").gameObject);
            YesNoExec confirm = null;
            Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
            Assert.Contains("募集人数 3人", confirm.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            Player.Click(confirm.transform.Find("Yes").gameObject);
            return detail;
        }
    }
}

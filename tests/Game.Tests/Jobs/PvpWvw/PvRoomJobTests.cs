using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvRoomJobTests
    {
        static PvRoomWindowManager manager;

        static T Window<T>() where T : Component
        {
            T window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 10f), typeof(T).Name + " did not open");
            FieldWorld.Run(() => false, 0.5f);
            return window;
        }

        static string Label(Component window, string field)
        {
            return ((UILabel)typeof(PvRoomDetailWindow).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).text;
        }

        // the PvP NPC's room creation offers the rules of its shop; the room is made with the chosen rule's first choices,
        // and the NPC then shows it as the player's room, which the player can give up
        [Fact]
        public void PvPNpcMakesARoomOfTheChosenRule()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(107);
                Player.Click(Window<PvRoomSearchWindow>().transform.Find("RoomCreateButton").gameObject);
                PvRoomCreateWindow create = Window<PvRoomCreateWindow>();
                PvRoomBar[] rules = create.GetComponentsInChildren<PvRoomBar>();
                Assert.Equal(new[] { "フリーバトル", "チームバトル", "ランキングバトル" }, rules.Select(b => b.Label.text).ToArray());
                Player.Click(rules[1].gameObject);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(create.transform.Find("CreateButton").gameObject);
                YesNoWindow enter = Window<YesNoWindow>();
                Player.Click(enter.transform.Find("NoButton").gameObject);
                Assert.True(FieldWorld.Run(() => PvRoomWindowManager.inst == null, 10f));

                NpcTalk.To(107);
                PvRoomDetailWindow detail = Window<PvRoomDetailWindow>();
                manager = PvRoomWindowManager.inst;
                // the team battle's first choice of persons, under the room's default name
                Assert.Equal(manager.m_TextDict[56] + ":0/4", Label(detail, "m_PersonNumLabel"));
                Assert.Contains("Alice", Label(detail, "m_LeftTitleLabel"));
                Player.Click(detail.transform.Find("RemoveButton").gameObject);
                Player.Click(Window<YesNoWindow>().transform.Find("YesButton").gameObject);
                OKWindow done = Window<OKWindow>();
                Assert.Equal(manager.m_TextDict[78], done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.NotEmpty(manager.m_TextDict[78]);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => PvRoomWindowManager.inst == null, 10f));
            }
            finally
            {
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                FieldWorld.Leave();
            }
        }

        // another player's room (Gus, on his own client, makes a free battle of one kill and stands in it while the list is
        // open) is listed by the list's update with its rule and name and shown with its details; joining it takes the
        // player's place in it on the server, and the player enters the room at once: its map, as one of its members. Gus
        // starts it; the two are on the two sides, and Gus's blows defeat the player: his side reached the room's kills, the
        // room ends, and its result shows the player's side lost; its close takes the player back to town, alive and whole
        [Fact]
        public void PvPNpcListsAnotherPlayersRoomAndTheJoinEntersIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            int aliceHp = alice.Hp;
            using var gus = new OtherPlayer("Gus", 30);
            gus.Character.Hp = gus.Character.MaxHp = alice.MaxHp;   // the HP a character is made with
            var room = new { Uid = 0L };
            try
            {
                NpcTalk.To(107);
                PvRoomSearchWindow search = Window<PvRoomSearchWindow>();
                Assert.DoesNotContain(search.GetComponentsInChildren<PvRoomBar>(), b => b.RoomID != 0);
                // Gus makes his room while the list is open; the list's update shows it
                gus.Send(new PvpMakeRoomRequest(10006, 4, 600, 60, "", "", FieldVsRule.FREE_SSM, 1, PvpRoomMode.Pvp, 1, 1, 100, false,
                    PvRuleElement.TeamType.FREE, false, 0, 8, "ガスの部屋", false, 0));
                Assert.True(FieldWorld.Run(() => gus.Received(PacketType.PACKET_TYPE_PVP_MAKE_ROOM) != null, 10f), "no room made");
                gus.Send(new PvpListRequest(false, 0, PvpRoomMode.Pvp, PvRuleElement.TeamType.SEACH_ALL, false));
                Assert.True(FieldWorld.Run(() => gus.Received(PacketType.PACKET_TYPE_PVP_LIST_ROOM) != null, 10f), "no room list");
                var made = new PvpListRoomResponsePacket();
                made.ReadResponse(gus.Received(PacketType.PACKET_TYPE_PVP_LIST_ROOM));
                room = new { Uid = made.reserve_map_uid };
                gus.Send(new CommandRequestPacket("mapchange", (2100000000L + room.Uid).ToString()));
                Assert.True(FieldWorld.Run(() => gus.Received(PacketType.PACKET_TYPE_MOBFIELDCHANGE) != null, 10f), "Gus did not change field");
                gus.Send(new MobfieldInRequest(false, false, 1, gus.Character.No, (int)room.Uid));
                Assert.True(FieldWorld.Run(() => gus.Character.FieldNo == 10006, 10f));
                Assert.Equal(PvRoomWindowManager.inst.m_TextDict[5], search.transform.Find("UpdateButton/Label").GetComponent<UILabel>().text);
                Player.Click(search.transform.Find("UpdateButton").gameObject);
                Assert.True(FieldWorld.Run(() => search.GetComponentsInChildren<PvRoomBar>().Any(b => b.RoomID != 0) && ConnectingDialogBase.Inst == null, 10f), "the update did not list the room");
                PvRoomBar bar = Assert.Single(search.GetComponentsInChildren<PvRoomBar>(), b => b.RoomID != 0);
                Assert.Equal(room.Uid, bar.RoomID);
                Assert.Equal(room.Uid + " フリー\n部屋名：ガスの部屋\n" + PvRoomWindowManager.inst.m_TextDict[12] + " 1/4", bar.Label.text);
                Player.Click(bar.gameObject);
                PvRoomDetailWindow detail = Window<PvRoomDetailWindow>();
                manager = PvRoomWindowManager.inst;
                Assert.Equal(manager.m_TextDict[56] + ":1/4", Label(detail, "m_PersonNumLabel"));
                Assert.StartsWith("Gus Lv:30", detail.GetComponentsInChildren<PvRoomBar>().Single().Label.text);
                Player.Click(detail.transform.Find("JoinButton").gameObject);
                YesNoWindow enter = Window<YesNoWindow>();
                Assert.Equal(room.Uid, alice.RoomUid);
                Assert.Equal(manager.m_TextDict[82], enter.transform.Find("Message").GetComponent<UILabel>().text);
                Player.Click(enter.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && SceneManager.roomDetailInfo.HasValue
                    && SceneManager.roomDetailInfo.Value.room_uid == room.Uid, 30f), "the room was not entered");
                Assert.Equal(room.Uid, alice.RoomUid);

                // Gus starts the room: the player plays on the blue side
                Assert.True(FieldWorld.Run(() => UGUI.DungeonController.PvController.m_inst != null, 10f), "no PvP controller");
                gus.Send(new PvpForceStartRequest(0));
                Assert.True(FieldWorld.Run(() => UGUI.DungeonController.PvController.m_inst.GetPvState() == UGUI.DungeonController.PvController.PvState.Playing, 15f), "the room was not played");
                Assert.Equal(GameConstants.TeamType.BLUE, PlayerController.inst.fieldPlayer.teamType);
                SeatNo seat = PlayerController.inst.fieldPlayer.SeatId;
                int gusHp = gus.Character.Hp;
                try
                {
                    Input.SetKey(KeyCode.Z, true);
                    Assert.True(FieldWorld.Run(() => gus.Character.Hp < gusHp, 5f), "the player's attack did not strike Gus");
                }
                finally
                {
                    Input.SetKey(KeyCode.Z, false);
                }
                for (int i = 0; i < 100 && alice.Hp > 0; i++)
                {
                    gus.Send(new BattleMode.HitAttackRequestPacket(101, 0, seat, 0f, Vector3.zero, Vector3.zero, 0));
                    FieldWorld.Run(() => false, 0.05f);
                }
                Assert.Equal(0, alice.Hp);
                PvResult result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<PvResult>()) != null && result.gameObject.activeInHierarchy
                    && ConnectingDialogBase.Inst == null, 20f), "no result");
                UILabel text = result.transform.Find("ResultTextLabel").GetComponent<UILabel>();
                Assert.True(text.gameObject.activeInHierarchy);
                Assert.Equal("青チームの敗北…", text.text);
                Assert.Equal("pvp_f_lose", result.transform.Find("ResultSprite").GetComponent<UISprite>().spriteName);
                // its detail: the sides' defeats and each one's record (defeats made/suffered)
                Player.Click(result.transform.Find("DetailButton").gameObject);
                PvResultDetail detailResult = null;
                Assert.True(FieldWorld.Run(() => (detailResult = Object.FindObjectOfType<PvResultDetail>()) != null && ConnectingDialogBase.Inst == null
                    && detailResult.GetComponentsInChildren<PvResultPlayerBar>().Length == 2, 10f), "no result detail");
                Assert.Equal(("1", "0"), (detailResult.transform.Find("RedKillCountLabel").GetComponent<UILabel>().text, detailResult.transform.Find("BlueKillCountLabel").GetComponent<UILabel>().text));
                Assert.Equal("Gus 1/0", string.Join("", detailResult.transform.Find("RedPanel/Bars").GetComponentsInChildren<UILabel>().Where(l => l.name == "NameLabel" || l.name == "RecordLabel").Select(l => l.name == "NameLabel" ? l.text + " " : l.text)));
                Assert.Equal("Alice 0/1", string.Join("", detailResult.transform.Find("BluePanel/Bars").GetComponentsInChildren<UILabel>().Where(l => l.name == "NameLabel" || l.name == "RecordLabel").Select(l => l.name == "NameLabel" ? l.text + " " : l.text)));
                Player.Click(detailResult.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => detailResult == null && result.gameObject.activeInHierarchy, 10f), "the result did not come back");
                Player.Click(result.transform.Find("ExitButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && UGUI.DungeonController.PvController.m_inst == null, 20f), "the result did not go on");
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && !SceneManager.roomDetailInfo.HasValue, 30f), "not back in town");
                FieldWorld.Run(() => false, 1f);
                Assert.Equal(alice.MaxHp, alice.Hp);
                Assert.False(PlayerController.inst.IsDead);
                Transform statusBar = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar");
                Assert.Equal(alice.MaxHp.ToString(), statusBar.Find("_hpText").GetComponent<UnityEngine.UI.Text>().text);
            }
            finally
            {
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                alice.Hp = aliceHp;
                FieldWorld.ReturnHome();
                if (room.Uid != 0) FieldWorld.Server.RemoveRoom(room.Uid);   // Gus gives it up
                FieldWorld.Leave();
            }
        }

        // the PvP NPC's room creation, the ranking battle (its map's rule a ranking rule, DeathmatchRanking): the player makes a
        // room of two and enters it; Vik, on his own client, joins it, and the player, its maker, starts it with its start
        // button; the player's blows defeat Vik, which ends the room of one kill: its result shows the player's side won and
        // the points the ranking rule gives, 20P (10 a defeat, twice for the win), which the server adds to the player's PvP
        // points; back in town, the ranking board NPC's PvP ranking lists them in the player's own row
        [Fact]
        public void PvPNpcMakesARankingRoomWhoseWinCountsOnThePvPRanking()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            (int hp, int points) before = (alice.Hp, alice.PvpPoints);
            using var vik = new OtherPlayer("Vik", 30);
            vik.Character.Hp = vik.Character.MaxHp = alice.MaxHp;   // the HP a character is made with
            long uid = 0;
            PvPRanking.RankingWindow ranking = null;
            try
            {
                NpcTalk.To(107);
                Player.Click(Window<PvRoomSearchWindow>().transform.Find("RoomCreateButton").gameObject);
                PvRoomCreateWindow create = Window<PvRoomCreateWindow>();
                Player.Click(create.GetComponentsInChildren<PvRoomBar>().Single(b => b.Label.text == "ランキングバトル").gameObject);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(create.transform.Find("CreateButton").gameObject);
                Player.Click(Window<YesNoWindow>().transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && SceneManager.roomDetailInfo.HasValue
                    && UGUI.DungeonController.PvController.m_inst != null, 30f), "the room was not entered");
                uid = alice.RoomUid;
                Assert.Equal((10008, FieldVsRule.DeathmatchRanking), (NetManager.inst.channelFieldNo, SceneManager.roomDetailInfo.Value.rule));

                // Vik joins; the room is full, and its maker's start button starts it
                vik.Send(new CommandRequestPacket("mapchange", (2100000000L + uid).ToString()));
                Assert.True(FieldWorld.Run(() => vik.Received(PacketType.PACKET_TYPE_MOBFIELDCHANGE) != null, 10f), "Vik did not change field");
                vik.Send(new MobfieldInRequest(false, false, 1, vik.Character.No, (int)uid));
                GameObject start = null;
                Assert.True(FieldWorld.Run(() => (start = Object.FindObjectsOfType<UnityEngine.UI.Button>().Select(b => b.gameObject)
                    .FirstOrDefault(b => b.name.StartsWith("GameStartButton") && b.activeInHierarchy)) != null, 20f), "no start button");
                Player.Click(start);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no start question");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => UGUI.DungeonController.PvController.m_inst.GetPvState() == UGUI.DungeonController.PvController.PvState.Playing, 15f), "the room was not played");
                try
                {
                    Input.SetKey(KeyCode.Z, true);
                    Assert.True(FieldWorld.Run(() => vik.Character.Hp == 0, 30f), "the player's blows did not defeat Vik");
                }
                finally
                {
                    Input.SetKey(KeyCode.Z, false);
                }
                PvResult result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<PvResult>()) != null && result.gameObject.activeInHierarchy
                    && ConnectingDialogBase.Inst == null, 20f), "no result");
                Assert.Equal("pvp_f_win", result.transform.Find("ResultSprite").GetComponent<UISprite>().spriteName);
                UILabel points = result.transform.Find("GetPointLabel").GetComponent<UILabel>();
                Assert.Equal((true, "20P"), (points.gameObject.activeInHierarchy, points.text));
                Player.Click(result.transform.Find("ExitButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && !SceneManager.roomDetailInfo.HasValue, 30f), "not back in town");

                NpcTalk.To(111);
                PvPRanking.RankingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PvPRanking.RankingMenuWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("PvPRankingButton").gameObject);
                Assert.True(FieldWorld.Run(() => (ranking = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null
                    && ranking.transform.Find("MyRankingBar/m_name_label").GetComponent<UILabel>().text == "Alice", 10f), "no PvP ranking");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_SCORE), before.points + 20),
                    ranking.transform.Find("MyRankingBar/m_score_label").GetComponent<UILabel>().text);
            }
            finally
            {
                if (ranking != null) ranking.OnBackKey();
                foreach (var m in Object.FindObjectsOfType<PvPRanking.RankingMenuWindow>()) m.OnBackKey();
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                (alice.Hp, alice.PvpPoints) = before;
                FieldWorld.ReturnHome();
                if (uid != 0) FieldWorld.Server.RemoveRoom(uid);
                FieldWorld.Leave();
            }
        }
    }
}

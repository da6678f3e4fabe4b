using System.Linq;
using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Jobs.QuestsEvents;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class RescueJobTests
    {
        // Kai (another player) asks for rescue from his quest maps of quest 1003 (on the eastern meadow, a rescueable quest of
        // RescueableQuest) and of quest 1002; the player has taken quest 1003 only, so the rescue board of field 1 (NPC 6) lists
        // that request alone; its bar asks (Kai's name and the quest's), and "yes" takes the player into Kai's quest map, where
        // the quest map's controller runs with the HUD back and keeps the rescuer there (its check after 2 s sends back only
        // those who came in neither by a rescue nor with a party) until the room ends, cleared by the rescuer
        [Fact]
        public void RescueBoardTakesThePlayerIntoTheQuestMapAskingForRescue()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            GameServer.Room[] rooms = AskForRescue("norvelinpf_rescue", "Kai", 2, 1003, 1002);
            try
            {
                alice.AcceptedQuests.Add(1003);
                GameSystem.inst.questManager.BeginFullUpdate();
                Assert.True(FieldWorld.Run(() => GameSystem.inst.questManager.ContainsAcceptedQuest(1003), 5f));

                FieldNpc.Talk(6);
                FieldNpc.ReadToTheEnd();
                RescueBoard.UI.RescueBoardWindow board = null;
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<RescueBoard.UI.RescueBoardWindow>()) != null
                    && Bars(board).Length > 0, 10f), "no rescue request listed");
                RescueBoard.UI.RescueInfoBar bar = Assert.Single(Bars(board));
                Assert.Equal("草原の奥のスライム", bar.RoomNameLabel.text);
                Assert.Equal("1/4", bar.NumLabel.text);

                Player.Click(bar.gameObject);
                YesNoWindowWithButton ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithButton>()) != null, 5f), "the rescue was not asked");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.SosRescueBoardConfirmSecondLabel), "Kai", "草原の奥のスライム"),
                    ask.Msg.text);
                Player.Click(ask.transform.Find("YesButton").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the quest map was not entered");
                Assert.NotNull(QuestMapController.instance);
                Assert.Equal(1003, SceneManager.roomDetailInfo.Value.any_master_id);
                Assert.Contains(alice, rooms[0].Members);
                FieldWorld.Run(() => false, 5f);
                Assert.True(NetManager.inst.channelFieldNo == 2 && QuestMapController.instance != null && Object.FindObjectOfType<OkWindowExec>() == null,
                    "the rescuer was sent back");

                // the rescuer defeats the map's slimes: the room ends cleared and its result shows in the map
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.DefeatAll("スライム");
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "5分後に入口に戻ります。"
                    && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f), "the quest map's result was not shown");
                Assert.Equal(2, NetManager.inst.channelFieldNo);
            }
            finally
            {
                alice.AcceptedQuests.Remove(1003);
                foreach (GameServer.Room room in rooms) room.Relief = false;   // no longer asking
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the rescue board of field 1 (NPC 6) lists Yui's (another player's) request for rescue from her quest map of quest
        // 1003, but her room ends before the player's "yes" (its map, 3, is no field of the server either): the server refuses
        // the rescue, the board says the rescue cannot be joined and, after its button, shows again; the player stays in field 1
        [Fact]
        public void RescueBoardSaysSoWhenTheRescueIsRefused()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            GameServer.Room room = AskForRescue("norvelinpf_rescue_yui", "Yui", 3, 1003)[0];
            RescueBoard.UI.RescueBoardWindow board = null;
            try
            {
                alice.AcceptedQuests.Add(1003);
                GameSystem.inst.questManager.BeginFullUpdate();
                Assert.True(FieldWorld.Run(() => GameSystem.inst.questManager.ContainsAcceptedQuest(1003), 5f));

                FieldNpc.Talk(6);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<RescueBoard.UI.RescueBoardWindow>()) != null
                    && Bars(board).Length > 0, 10f), "no rescue request listed");
                Player.Click(Assert.Single(Bars(board)).gameObject);
                YesNoWindowWithButton ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithButton>()) != null, 5f), "the rescue was not asked");
                FieldWorld.Server.RemoveRoom(room.Uid);
                Player.Click(ask.transform.Find("YesButton").gameObject);

                OkWindowExec told = null;
                string cant = StringTable.GetStringTable(StringTable.TableData.SosCantRescueOkWindowLabel);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null
                    && told.transform.Find("MessageLabel").GetComponent<UILabel>().text == cant, 15f), "the refused rescue was not told");
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && board.gameObject.activeInHierarchy, 5f), "the rescue board did not show again");
                Assert.Equal(1, NetManager.inst.channelFieldNo);
                Player.Click(board.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => board == null, 5f), "the rescue board did not close");
            }
            finally
            {
                alice.AcceptedQuests.Remove(1003);
                room.Relief = false;
                FieldWorld.Server.RemoveRoom(room.Uid);
                if (board != null) Object.Destroy(board.gameObject);
                RescueBoard.Ctrl.RescueBoardController left = Object.FindObjectOfType<RescueBoard.Ctrl.RescueBoardController>();
                if (left != null) Object.Destroy(left.gameObject);
                FieldWorld.Run(() => false, 0.5f);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the quest NPC's special defeat quest (1003, offered once 1002 is cleared: Alice cleared it on the server stand-in
        // meanwhile) taken, the server makes its quest map (the eastern meadow of the player's own) and the player enters it:
        // the map waits for its members the Consts SpecialDefeatStartWaitTime (60 s) before it starts by itself (the room's
        // detail: the seconds to its start) and offers its maker the rescue request (1003 is rescueable: its button over the
        // player's head sends it); the map's start button and its question start the play at once, the player defeats the
        // map's three slimes (the enemy count reads 0/3), the server ends the map and the client shows its result (the way
        // back) and reserves the quest's clear: back in town the quest NPC takes its report
        [Fact]
        public void QuestMapOfATakenQuestEndsWithItsResult()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            QuestElement quest = GlobalResources.instance.questData.find(1003);
            GameServer.Character alice = Items.ItemServer.Alice;
            int exp = alice.Exp, jobExp = alice.JobExp, money = alice.Money;
            short level = alice.Level;
            bool cleared = alice.ClearedQuests.Contains(1002);
            if (!cleared) alice.ClearedQuests.Add(1002);
            try
            {
                NpcTalk.To(117);
                Player.Click(QuestJobTests.Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NoOrderButton").gameObject);
                Player.Click(QuestJobTests.Bar("はじまりの町").gameObject);
                Player.Click(QuestJobTests.Bar(quest.quest_name).gameObject);
                Player.Click(QuestJobTests.Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(QuestJobTests.Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && QuestMapController.instance != null && UIManager.MainUIVisible, 30f), "the quest map was not entered");
                Assert.Equal(1003, SceneManager.roomDetailInfo.Value.any_master_id);
                Assert.InRange(SceneManager.roomDetailInfo.Value.waitTime_sec, 30, 60);

                GameObject start = null;
                Assert.True(FieldWorld.Run(() => (start = GameObject.Find("GameStartButton(Clone)")) != null, 10f), "no start button");

                // the rescue request's button stands over the player's head (in the player's own overhead panel) with its label;
                // its tap asks the server for rescue and says so, and the button greys
                RescueBoard.Ctrl.RescueRequestController rescue = null;
                Assert.True(FieldWorld.Run(() => (rescue = PlayerController.inst.overheadPanel.GetComponentInChildren<RescueBoard.Ctrl.RescueRequestController>()) != null, 5f),
                    "no rescue request offered");
                UnityEngine.UI.Text label = rescue.GetComponentInChildren<UnityEngine.UI.Text>();
                Assert.Equal("救援依頼", label.text);
                Vector3 head = Camera.main.WorldToScreenPoint(PlayerController.inst.overheadPanel.position3D);
                Assert.True(FieldWorld.Run(() => Vector2.Distance(RectTransformUtility.WorldToScreenPoint(UGUI.CanvasManager.instance.uiCamera,
                    rescue.transform.position), head) < 2f, 5f), "the rescue request is not over the player");
                FieldWorld.Tap(rescue.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the rescue request was not sent");
                Player.RunFrames(2);
                Assert.Equal("救援依頼を出しました。", sent.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && label.color == Color.gray, 5f), "the rescue request did not grey");
                FieldWorld.Tap(start);
                Player.Click(QuestJobTests.Window<YesNoExec>().transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => start == null && !NetManager.inst.isDamageAnnul, 10f), "the quest map did not start");
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                BattleJobTests.DefeatAll("スライム");

                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "5分後に入口に戻ります。"
                    && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f), "the quest map's result was not shown");
                Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "残りの敵 0/3" && t.gameObject.activeInHierarchy);

                // the way back (the quest's portal) takes the player to town, where the quest is ready to report: the NPC's
                // report gives its rewards
                Assert.True(BattleJobTests.Walk(new Vector3(quest.portalPos.x, 0f, quest.portalPos.z), () => NetManager.inst.channelFieldNo == 1
                    && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 40f), "the quest map's portal did not take the player back");
                Assert.True(QuestMapController.instance == null, "the quest map stayed on");
                NpcTalk.To(117);
                Player.Click(QuestJobTests.Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NPCReportButton").gameObject);
                Player.Click(QuestJobTests.Bar(quest.quest_name).gameObject);
                Player.Click(QuestJobTests.Window<QuestDetailMenu>().transform.Find("AcceptOrder/FinishButton").gameObject);
                QuestFinishMenu finish = QuestJobTests.Window<QuestFinishMenu>();
                Assert.True(FieldWorld.Run(() => finish.transform.Find("RewardLabel").GetComponent<UILabel>().text.Contains("1,500"), 10f), "the quest's rewards were not shown");
                FieldWorld.Tap(finish.transform.Find("OKButton").gameObject);
                QuestJobTests.Close();
                Assert.Contains(1003, alice.ClearedQuests);
            }
            finally
            {
                alice.AcceptedQuests.Remove(1003);
                alice.ClearedQuests.Remove(1003);
                alice.QuestMapClears.Remove(1003);
                if (!cleared) alice.ClearedQuests.Remove(1002);
                alice.Exp = exp;
                alice.JobExp = jobExp;
                alice.Level = level;
                alice.Money = money;
                Items.ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // another player (of an account of its own, signed in with the token) asks for rescue from his quest maps (on the map)
        // of the quests: the rooms he is in, on the server
        static GameServer.Room[] AskForRescue(string token, string name, int mapNo, params int[] quests)
        {
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken(token));
            int otherNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = name, Level = 5 }, 4, out otherNo);
            GameServer.Room[] rooms = quests.Select(quest => new GameServer.Room
            {
                MapNo = mapNo, MaxJoin = 4, DurationSec = 1800, Comment = "", Password = "", Name = "", Mode = (int)PvpRoomMode.MapQuest,
                MissionNo = quest, OwnerNo = otherNo, Relief = true,
            }).ToArray();
            foreach (GameServer.Room room in rooms)
            {
                room.Members.Add(FieldWorld.Server.Accounts.FindCharacter(otherNo));
                FieldWorld.Server.AddRoom(room);
            }
            return rooms;
        }

        static RescueBoard.UI.RescueInfoBar[] Bars(RescueBoard.UI.RescueBoardWindow board)
        {
            return board.ScrollBarPanel.BarRoot.GetComponentsInChildren<RescueBoard.UI.RescueInfoBar>(true).Where(b => b.gameObject.activeSelf).ToArray();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The tutorial NPC (109, talked to with the talk key): the first talk sets up the tutorial, each later one plays the
    // step the player's saved progress (PlayerPrefs "<player>TutorialProgress") stands at, with its texts of TutorialText.
    [Collection("Field")]
    public class TutorialJobTests
    {
        // the first message, then the control tutorial's greeting, whose "listen" explains the moves
        [Fact]
        public void TheFirstTalksWelcomeThePlayerAndExplainTheMoves()
        {
            FieldWorld.Enter();
            string key = PlayerController.inst.fieldPlayer.playerNo + "TutorialProgress";
            PlayerPrefs.DeleteKey(key);
            try
            {
                FieldNpc.Talk(109);
                Assert.True(FieldWorld.Run(() => TutorialManager.inst != null, 5f));
                FieldNpc.Talk(109);
                Assert.True(FieldWorld.Run(() => GameObject.Find("messageText")?.GetComponent<UnityEngine.UI.Text>().text == Text(1).Split("<next>")[0], 5f), "no first message");
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => PlayerPrefs.GetInt(key) == (int)TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE, 5f));

                FieldNpc.Talk(109);
                Assert.Equal(Text("あいさつ"), Page());
                Player.Click(TutorialPagedMessageWindow.inst.gameObject);
                GameObject listen = null;
                Assert.True(FieldWorld.Run(() => (listen = GameObject.Find("TutorialSkipWindow/ListenButton")) != null, 5f));
                Player.Click(listen);
                Assert.Equal(Text("移動方法").Split("<next>")[0], Page());
                ReadPages();
                Assert.Equal((int)TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK, PlayerPrefs.GetInt(key));
            }
            finally
            {
                Forget(key);
            }
        }

        // a player past the control tutorial chooses the battle: the NPC hands out five potions (TUTORIAL_SPECIAL GetItem,
        // into the server's bag), asks whether to start and on yes calls up the training slime (PopMob: the server places it
        // 35 m behind the player); the player defeats it with the attack key, which wins the battle and gives the tutorial's
        // title (1015, kept by the server); the next talk ends the tutorial with its message and the server takes the player to
        // the lobby, whose login finds the title and opens the event notice
        [Fact]
        public void TheBattleIsFoughtAndWonToTheLobby()
        {
            FieldWorld.Enter();
            string key = PlayerController.inst.fieldPlayer.playerNo + "TutorialProgress";
            PlayerPrefs.SetInt(key, (int)TutorialManager.TutorialProgress.CONTROL_RE_TUTORIAL);
            PlayerPrefs.DeleteKey("PickupDisplayDate");    // the notice shows once a day
            GameServer.Character alice = ItemServer.Alice;
            try
            {
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                FieldNpc.Talk(109);
                Assert.True(FieldWorld.Run(() => TutorialManager.inst != null, 5f));
                FieldNpc.Talk(109);
                GameObject next = null;
                Assert.True(FieldWorld.Run(() => (next = GameObject.Find("TutorialSelectWindow/NextButton")) != null, 5f), "no choice of steps");
                Player.Click(next);
                Assert.Equal(Text("戦闘前"), Page());
                Assert.Equal(TutorialManager.TutorialProgress.BATTLE_TUTORIAL, TutorialManager.inst.m_Progress);
                Player.Click(TutorialPagedMessageWindow.inst.gameObject);

                GameObject yes = null;
                Assert.True(FieldWorld.Run(() => (yes = GameObject.Find("YesNoWindow/YesButton")) != null, 10f), "no battle question");
                Assert.Equal(5, alice.Bag.Where(b => b.No == 1010001).Sum(b => b.Count));
                Player.Click(yes);
                Assert.Equal(Text("戦闘はい"), Page());
                Assert.True(FieldWorld.Run(() => TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.BATTLE, 10f));
                ReadPages();

                BattleJobTests.Defeat("訓練用スライム");
                Assert.Equal((int)TutorialManager.TutorialProgress.TUTORIAL_END, PlayerPrefs.GetInt(key));
                Assert.True(alice.HasAchieved(1015), "no tutorial title");

                FieldNpc.Talk(109);
                Assert.Equal(Text("チュートリアル終了"), Page());
                ReadPages();
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId && NetManager.inst.isLogin
                    && !NetManager.inst.isLoginWorking, 30f), "the player was not taken to the lobby");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<PickupEventListWindow>() != null, 10f), "the event notice did not open");
            }
            finally
            {
                lock (ItemServer.Alice.Bag) ItemServer.Alice.Bag.RemoveAll(b => b.No == 1010001);
                lock (alice.Achievements) alice.Achievements.RemoveAll(a => a.Key == 1015 || a.Key == 1);
                lock (alice.AchieveCounts) alice.AchieveCounts.Clear();
                PlayerPrefs.DeleteKey("TutorialClearAchieve_" + alice.No);
                PickupEventListWindow notice = Object.FindObjectOfType<PickupEventListWindow>();
                if (notice != null) Object.Destroy(notice.gameObject);
                if (PickupEventListExec.Instance != null) Object.Destroy(PickupEventListExec.Instance.gameObject);
                FieldWorld.ReturnHome();
                Forget(key);
            }
        }

        // beaten in the battle (the player's defeat saves BATTLE_RETRY; the monsters here do not strike back, so the test sets
        // it): the next talk offers the retry; "wait" answers with its message, "try again" calls up the monster again (PopMob),
        // which comes up, and the battle goes on
        [Fact]
        public void AfterADefeatTheNpcOffersTheBattleAgain()
        {
            FieldWorld.Enter();
            string key = PlayerController.inst.fieldPlayer.playerNo + "TutorialProgress";
            PlayerPrefs.SetInt(key, (int)TutorialManager.TutorialProgress.BATTLE_RETRY);
            try
            {
                FieldNpc.Talk(109);
                Assert.True(FieldWorld.Run(() => TutorialManager.inst != null, 5f));
                FieldNpc.Talk(109);
                Player.Click(Retry("WaitButton"));
                Assert.Equal(Text("ちょっと待って"), Page());
                ReadPages();

                FieldNpc.Talk(109);
                Player.Click(Retry("TryButton"));
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<TutorialBattleRetryManager>() == null, 10f), "the monster was not called up");
                Assert.Equal(TutorialManager.TutorialProgress.BATTLE, TutorialManager.inst.m_Progress);
                BattleJobTests.CameUp("訓練用スライム");
            }
            finally
            {
                // the monster called up leaves (as the tutorial's RemMobAll has it)
                GameServer.MobBook.Of(FieldWorld.Server).Remove(ItemServer.Alice.No);
                Forget(key);
            }
        }

        // a new character (Alice, as the field world started her) logs in to the tutorial's grassland (field 40, the server's
        // start), where the guide (NPC 1) speaks and the welcome follows at her first login; the exit door (NPC 150) says its
        // words, asks to set out (旅立ち) and on yes takes her to the town, her home on the server (Consts TutorialAfterHome); the
        // door has turned the game's notices on: her first victory over a slime on the meadow shows its achievement's notice
        // (初めての勝利)
        [Fact]
        public void ANewCharacterIsWelcomedInTheGrasslandAndLeavesByTheDoorWithTheNoticesOn()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            Assert.Equal((40, StringTable.GetStringTable(StringTable.TableData.TUTORIAL_VILLAGE_WELCOME), "町へ続く扉が開いている。", "旅立ち"), FieldWorld.Start);
            Assert.Equal((1, 1), (alice.HomeFieldNo, alice.HomeEntrance));
            int exp = alice.Exp;
            KeyValuePair<int, bool>[] achieved;
            lock (alice.Achievements) { achieved = alice.Achievements.ToArray(); alice.Achievements.RemoveAll(a => a.Key == 1); }
            try
            {
                BattleJobTests.EnterTheMeadow();
                BattleJobTests.Defeat("スライム");
                string told = "実績「初めての勝利」を達成しました！";
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<AchieveMessage>().Any(m => m.GetComponentInChildren<UnityEngine.UI.Text>().text == told), 20f), "no notice of the achievement");
            }
            finally
            {
                lock (alice.Achievements) { alice.Achievements.Clear(); alice.Achievements.AddRange(achieved); }
                alice.Exp = exp;
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // a new character that logs out in the grassland before the door (the back key, yes: the title) logs in there again:
        // the select logs her in straight, as the creation did (no channel choice, whose channels are the lobby's), into field
        // 40 with the notices still off; she walks up to the guide (NPC 1), whose words point her to the exit door, and to the
        // door, which then takes her to the town, her home, with the notices on: reaching the town shows its achievement's notice
        // (はじめの一歩)
        [Fact]
        public void ANewCharacterLoggedOutInTheGrasslandLogsInThereAndLeavesByTheDoor()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            string notices = GameConstants.LOGIN_NOTIFY_DISABLE + alice.No;
            KeyValuePair<int, bool>[] achieved;
            lock (alice.Achievements) { achieved = alice.Achievements.ToArray(); alice.Achievements.RemoveAll(a => a.Key == 2); }
            // where a new character stands before the door: in the grassland, no home saved, the notices off (as its creation left them)
            (alice.HomeFieldNo, alice.HomeEntrance) = (0, 0);
            PlayerPrefs.SetInt(notices, 1);
            try
            {
                CommonApi.MapChange(40);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 40 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the grassland was not entered");
                GameObject question = null;
                for (int i = 0; i < 5 && question == null; i++)
                {
                    Input.SetKey(KeyCode.Escape, true);
                    Player.RunFrames(1);
                    Input.SetKey(KeyCode.Escape, false);
                    FieldWorld.Run(() => (question = GameObject.Find("YesNoWindow")) != null, 2f);
                }
                Assert.NotNull(question);
                Player.Click(question.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => TitleWindowExec.m_instance != null, 30f), "no title");
                Runner title = new Runner();
                title.steps.Enqueue("GameStartButton");
                title.steps.Enqueue("LoginButton");
                Assert.True(title.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && PlayerController.inst != null
                    || Object.FindObjectOfType<ChannelSelectWindow>() != null, 60f), "Alice did not log in");
                Assert.Null(Object.FindObjectOfType<ChannelSelectWindow>());
                Assert.Equal((40, 40), (NetManager.inst.channelFieldNo, alice.FieldNo));
                Assert.False(SceneManager.inst.NotifyEnable);

                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                Assert.True(FieldNpc.WalkUpAndTalk(1), "the guide was not reached");
                Assert.True(FieldWorld.Run(() => GameObject.Find("messageText")?.GetComponent<UnityEngine.UI.Text>().text == "ここはグラスランド。町へは、となりの出口の扉から行けますよ。", 10f), "the guide said nothing");
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldNpc.WalkUpAndTalk(150), "the door was not reached");
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f), "the door said nothing");
                FieldNpc.ReadToTheEnd();
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the door did not ask to set out");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the door did not lead to the town");
                Assert.Equal((1, 1), (alice.HomeFieldNo, alice.HomeEntrance));
                Assert.True(SceneManager.inst.NotifyEnable);
                string told = "実績「はじめの一歩」を達成しました！";
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<AchieveMessage>().Any(m => m.GetComponentInChildren<UnityEngine.UI.Text>().text == told), 20f), "no notice of the achievement");
            }
            finally
            {
                lock (alice.Achievements) { alice.Achievements.Clear(); alice.Achievements.AddRange(achieved); }
                (alice.HomeFieldNo, alice.HomeEntrance) = (1, 1);
                PlayerPrefs.DeleteKey(notices);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        static GameObject Retry(string button)
        {
            GameObject found = null;
            Assert.True(FieldWorld.Run(() => (found = GameObject.Find("TutorialBattleRetryWindow/" + button)) != null, 5f), "no retry offered");
            return found;
        }

        static string Text(string name)
        {
            return Text(GlobalResources.instance.tutorialTextData.find(name));
        }

        static string Text(int id)
        {
            return Text(GlobalResources.instance.tutorialTextData.find(id));
        }

        static string Text(TutorialTextElement row)
        {
            string text = row.text.Replace("\\n", "\n");
            Assert.NotEmpty(text);
            return text;
        }

        // the page the tutorial's message window shows, once it shows one
        static string Page()
        {
            Assert.True(FieldWorld.Run(() => TutorialPagedMessageWindow.IsCreate(), 10f), "no tutorial message");
            return TutorialPagedMessageWindow.inst.GetComponentInChildren<UILabel>().text;
        }

        // clicks through the tutorial's message window until it closes
        static void ReadPages()
        {
            for (int i = 0; i < 5 && TutorialPagedMessageWindow.IsCreate(); i++)
            {
                Player.Click(TutorialPagedMessageWindow.inst.gameObject);
                FieldWorld.Run(() => false, 0.2f);
            }
            Assert.False(TutorialPagedMessageWindow.IsCreate());
        }

        // the tutorial starts again for the next test
        static void Forget(string key)
        {
            if (TutorialManager.inst != null) Object.Destroy(TutorialManager.inst.gameObject);
            PlayerPrefs.DeleteKey(key);
            FieldWorld.Leave();
        }
    }
}

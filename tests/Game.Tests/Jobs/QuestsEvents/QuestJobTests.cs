using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.PvpWvw;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestJobTests
    {
        internal static T Window<T>() where T : Component
        {
            T window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 10f), typeof(T).Name + " did not show");
            FieldWorld.Run(() => false, 0.5f);
            return window;
        }

        // after an accept the list shows the genre's other quest: its detail's cancel leads back to the categories, which count
        // the quest taken, and their close button closes the menu
        internal static void CloseAfterAccept()
        {
            FieldWorld.Tap(QuestDetailMenu.instance.transform.Find("NoOrder/CancelButton").gameObject);
            UILabel inOrder = QuestOrderCategoryMenu.instance.transform.Find("Buttons/NPCInOrderButton/Label").GetComponent<UILabel>();
            Assert.True(FieldWorld.Run(() => inOrder.gameObject.activeInHierarchy && inOrder.text.EndsWith("(1)"), 10f), "the categories did not count the quest taken");
            Close();
        }

        // the quest menu's close button: the menu goes, the HUD is back and the player takes input again
        internal static void Close()
        {
            GameObject close = QuestOrderCategoryMenu.instance.transform.Find("Buttons/CloseButton").gameObject;
            Assert.True(FieldWorld.Run(() => close.activeInHierarchy, 15f), "the quest menu's close button did not show");
            FieldWorld.Tap(close);
            Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 10f), "the HUD did not come back");
        }

        internal static QuestBar Bar(string title)
        {
            QuestBar bar = null;
            Assert.True(FieldWorld.Run(() => (bar = QuestListMenu.instance.GetComponentsInChildren<QuestBar>().FirstOrDefault(b => b.ListMenuItem.Title != null && b.ListMenuItem.Title.StartsWith(title))) != null, 10f), title + " not listed");
            return bar;
        }

        // the quest NPC offers the quests of its shop; the first (defeat 3 slimes of the eastern meadow) is accepted (its OK,
        // then the confirmation), stopped from its detail among the quests in order (中止する, then the confirmation: the server
        // drops it) and accepted again; the player defeats three slimes on the meadow (the server counts them), reads the quest's
        // 達成 notice, taps it (the quest's detail) and reports it at the NPC: the finish window shows the quest's rewards, the server gives them (500 G, 100 exp); the next quest (seeing the
        // meadow: an achievement), taken on its own, follows with its rewards, and the menu then counts both as cleared
        [Fact]
        public void QuestNpcAcceptsAQuestAndFinishesItWithItsRewards()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            QuestElement quest = GlobalResources.instance.questData.find(1001);
            GameServer.Character alice = Items.ItemServer.Alice;
            int money = alice.Money;
            try
            {
                NpcTalk.To(117);
                QuestOrderCategoryMenu menu = Window<QuestOrderCategoryMenu>();
                System.Action accept = () =>
                {
                    Player.Click(menu.transform.Find("Buttons/NoOrderButton").gameObject);
                    Player.Click(Bar("はじまりの町").gameObject);
                    Player.Click(Bar(quest.quest_name).gameObject);
                    Player.Click(Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                    Player.Click(Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                    Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance != null && QuestOrderCategoryMenu.instance.AcceptQuestNum == 1, 10f));
                    Assert.Contains(1001, alice.AcceptedQuests);
                };
                accept();

                // the quest in order, its detail's 中止する and the confirmation: the server drops it, the categories count none;
                // it is taken again
                FieldWorld.Tap(QuestDetailMenu.instance.transform.Find("NoOrder/CancelButton").gameObject);
                Player.Click(Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NPCInOrderButton").gameObject);
                Player.Click(Bar("はじまりの町").gameObject);
                Player.Click(Bar(quest.quest_name).gameObject);
                // a defeat quest of no map and no items: its detail shows only its own buttons (戻る, 中止する, 進行の表示)
                Transform inOrder = Window<QuestDetailMenu>().transform.Find("AcceptOrder");
                Assert.Equal(new[] { "CancelButton", "SuspendButton", "ViewProgressButton" }, inOrder.Cast<Transform>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name));
                Assert.Contains("指定のNPC：はじまりの野原の依頼受付", QuestDetailMenu.instance.transform.Find("m_questDetailLabel").GetComponent<UILabel>().text);
                Player.Click(inOrder.Find("SuspendButton").gameObject);
                QuestConfirmMenu stop = Window<QuestConfirmMenu>();
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.KUESU_66), stop.transform.Find("OKButton/Label").GetComponent<UILabel>().text);
                Player.Click(stop.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => !alice.AcceptedQuests.Contains(1001) && QuestOrderCategoryMenu.instance != null
                    && QuestOrderCategoryMenu.instance.AcceptQuestNum == 0 && menu.transform.Find("Buttons/NoOrderButton").gameObject.activeInHierarchy, 10f), "the quest was not stopped");
                FieldWorld.Run(() => false, 0.5f);
                accept();

                // the menu closed, the player defeats three slimes on the meadow and comes back to the NPC
                CloseAfterAccept();
                FieldBattle.BattleJobTests.EnterTheMeadow();
                for (int i = 0; i < 3; i++) FieldBattle.BattleJobTests.Defeat("スライム");
                Assert.Equal(new[] { 3, 0, 0 }, alice.QuestDefeats[1001]);

                // the quest's 達成 notice tells to report it to its NPC; tapped, it opens the quest's detail among the quests
                // taken, with its report button; the detail's cancel gives the HUD back
                QuestReportableMessage notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<QuestReportableMessage>()) != null, 10f), "the quest's 達成 was not told");
                Transform noticeButton = notice.transform.Find("BackGroundButton");
                Assert.Equal("クエスト「スライム退治」を達成しました\n報告しましょう", noticeButton.Find("MessageText").GetComponent<UnityEngine.UI.Text>().text);
                Player.Click(noticeButton.gameObject);
                AcceptQuestDetailMenu reportable = Window<AcceptQuestDetailMenu>();
                Assert.True(FieldWorld.Run(() => reportable.transform.Find("TitleLabel").GetComponent<UILabel>().text == quest.quest_name, 10f), "the quest's detail did not open");
                Assert.True(reportable.transform.Find("AcceptOrder/ReportButton").gameObject.activeInHierarchy);
                // the list's progress button says the quest is on the HUD's progress panel; pressed, it takes it off
                UILabel progress = reportable.transform.parent.Find("QuestListWindow/ProgressButton/Label").GetComponent<UILabel>();
                Assert.Equal("進捗表示中", progress.text);
                Player.Click(progress.transform.parent.gameObject);
                Assert.True(FieldWorld.Run(() => SceneManager.questProgressManager.progressQuestId == -1, 5f), "the quest stayed on the panel");
                Assert.Equal("進捗を表示", progress.text);
                FieldWorld.Tap(reportable.transform.Find("AcceptOrder/CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => reportable == null && UIManager.MainUIVisible, 10f), "the quest's detail did not close");
                FieldWorld.ReturnHome();
                NpcTalk.To(117);
                menu = Window<QuestOrderCategoryMenu>();
                Player.Click(menu.transform.Find("Buttons/NPCReportButton").gameObject);

                Player.Click(Bar(quest.quest_name).gameObject);
                Player.Click(Window<QuestDetailMenu>().transform.Find("AcceptOrder/FinishButton").gameObject);
                QuestFinishMenu finish = Window<QuestFinishMenu>();
                Assert.True(FieldWorld.Run(() => finish.transform.Find("RewardLabel").GetComponent<UILabel>().text != "", 10f));
                Assert.Contains("500", finish.transform.Find("RewardLabel").GetComponent<UILabel>().text);
                Player.Click(finish.transform.Find("OKButton").gameObject);

                // the next quest (Consts QuestRandomAutoAccept) is taken on its own, which a window tells; the meadow seen (its
                // achievement), it is ready to report too: its detail shows its rewards, and it is finished as well
                OkWindowExec taken = null;
                Assert.True(FieldWorld.Run(() => (taken = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the next quest's taking was not told");
                Assert.Contains(1002, alice.AcceptedQuests);
                Player.Click(taken.transform.Find("Button").gameObject);
                Player.Click(Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NPCReportButton").gameObject);
                Player.Click(Bar("草原の見回り").gameObject);
                QuestDetailMenu detail = Window<QuestDetailMenu>();
                Assert.True(FieldWorld.Run(() => detail.transform.Find("m_questDetailLabel").GetComponent<UILabel>().text.Contains("草原の見回り"), 5f));
                Assert.Contains("報酬\n\n 200EXP\n 20JEXP\n 1,000G", detail.transform.Find("m_questDetailLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("AcceptOrder/FinishButton").gameObject);
                QuestFinishMenu next = Window<QuestFinishMenu>();
                FieldWorld.Tap(next.transform.Find("OKButton").gameObject);
                // the menu is back at its categories, whose close button gives the HUD back
                Close();
                Assert.Equal(new[] { 1001, 1002 }, alice.ClearedQuests);
                Assert.Equal(money + 1500, alice.Money);
                Assert.Equal(3, alice.Level);              // 3 x 5 exp and the quests' 100 and 200: level 2 at 100, 3 at 200 more

                // the quest menu of the main menu then counts the cleared quests, and closes with its button
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.QUEST);
                Assert.True(FieldWorld.Run(() => window.transform.Find("Buttons/ClearOrderButton/Label").GetComponent<UILabel>().text.EndsWith("(2)"), 15f));
                Close();
            }
            finally
            {
                // a new character's quests, level and bag again
                alice.AcceptedQuests.Clear();
                alice.ClearedQuests.Clear();
                alice.QuestDefeats.Clear();
                alice.Money = money;
                alice.Level = 1;
                alice.Exp = 0;
                Items.ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the quest taken goes on the HUD's progress panel; a second one taken while the first stands there asks whether to
        // show it instead (進行の表示), and yes puts it there
        [Fact]
        public void ASecondQuestTakenAsksToShowItsProgressInsteadOfTheFirst()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            GameServer.Character alice = Items.ItemServer.Alice;
            try
            {
                NpcTalk.To(117);
                Player.Click(Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NoOrderButton").gameObject);
                Player.Click(Bar("はじまりの町").gameObject);
                Player.Click(Bar("スライム退治").gameObject);
                Player.Click(Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => SceneManager.questProgressManager.progressQuestId == 1001, 10f), "the quest is not on the panel");

                // the list's other quest, taken too
                QuestDetailMenu next = Window<QuestDetailMenu>();
                Assert.True(FieldWorld.Run(() => next.transform.Find("m_questDetailLabel").GetComponent<UILabel>().text.Contains("草原の見回り"), 10f));
                Player.Click(next.transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                UGUI.YesNoDialog asked = null;
                Assert.True(FieldWorld.Run(() => (asked = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 10f), "the panel's change was not asked");
                Assert.Equal("進行の表示", asked.transform.Find("_titleText").GetComponent<UnityEngine.UI.Text>().text);
                string question = asked.transform.Find("_messageText").GetComponent<UnityEngine.UI.Text>().text;
                Assert.StartsWith("次のクエストの進行を表示しますか？", question);
                Assert.Contains("草原の見回り", question);
                Player.Click(asked.transform.Find("_yesButton").gameObject);
                Assert.True(FieldWorld.Run(() => SceneManager.questProgressManager.progressQuestId == 1002, 10f), "the panel does not show the second quest");
                Assert.Equal(new[] { 1001, 1002 }, alice.AcceptedQuests.OrderBy(q => q));
                Close();
            }
            finally
            {
                alice.AcceptedQuests.Clear();
                SceneManager.questProgressManager.SetQuestData(null, null);
                FieldWorld.Leave();
            }
        }
    }
}

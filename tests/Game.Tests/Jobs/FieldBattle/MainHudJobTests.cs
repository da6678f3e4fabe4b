using Game.Tests.Jobs.QuestsEvents;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    // The main menu launches the jobs of the field (MainMenuExec.CreateUIManager, as the HUD's menu does): its status
    // choice opens the status window over the character the server put in field 1.
    [Collection("Field")]
    public class MainHudJobTests
    {
        [Fact]
        public void StatusOpensFromTheMainMenuShowingTheCharacterTheServerSent()
        {
            FieldWorld.Enter();
            try
            {
                // the HUD's status bar titles the character's battle power
                Transform bar = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar");
                Assert.Equal("戦闘力", bar.Find("_inspectionTitleText").GetComponent<UnityEngine.UI.Text>().text);
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                Assert.NotNull(manager.GetComponent<StatusWindowManager>());
                StatusMainWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<StatusMainWindow>()) != null
                    && window.transform.Find("m_HPLabel").GetComponent<UILabel>().text != string.Empty, 10f));
                Assert.Equal("Alice", window.transform.Find("m_TitleLabel").GetComponent<UILabel>().text);
                Assert.StartsWith("100/", window.transform.Find("m_HPLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (StatusWindowManager.Inst != null) StatusWindowManager.Inst.CloseAll();
                FieldWorld.Leave();
            }
        }

        // the quest taken at the quest NPC (117) stands on the HUD's progress panel; a finger held on the panel (its long
        // press; a tap starts the auto guide) opens the quest's detail among the quests taken, whose cancel gives the HUD back
        [Fact]
        public void QuestPanelHeldOpensTheQuestsDetail()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            GameServer.Character alice = Items.ItemServer.Alice;
            try
            {
                PvpWvw.NpcTalk.To(117);
                Player.Click(QuestJobTests.Window<QuestOrderCategoryMenu>().transform.Find("Buttons/NoOrderButton").gameObject);
                Player.Click(QuestJobTests.Bar("はじまりの町").gameObject);
                Player.Click(QuestJobTests.Bar("スライム退治").gameObject);
                Player.Click(QuestJobTests.Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(QuestJobTests.Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                QuestJobTests.CloseAfterAccept();

                UGUI.LongPressButton panel = null;
                Assert.True(FieldWorld.Run(() => (panel = Object.FindObjectOfType<UGUI.ProgressPanel>()?.GetComponentInChildren<UGUI.LongPressButton>()) != null
                    && panel.gameObject.activeInHierarchy, 10f), "the quest is not on the HUD's panel");
                var finger = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                panel.OnPointerDown(finger);
                FieldWorld.Run(() => false, 1f);
                panel.OnPointerUp(finger);
                AcceptQuestDetailMenu detail = QuestJobTests.Window<AcceptQuestDetailMenu>();
                Assert.True(FieldWorld.Run(() => detail.transform.Find("TitleLabel").GetComponent<UILabel>().text == "スライム退治", 10f), "the quest's detail did not open");
                FieldWorld.Tap(detail.transform.Find("AcceptOrder/CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => detail == null && UIManager.MainUIVisible, 10f), "the quest's detail did not close");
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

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
        static T Window<T>() where T : Component
        {
            T window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 10f), typeof(T).Name + " did not show");
            FieldWorld.Run(() => false, 0.5f);
            return window;
        }

        static QuestBar Bar(string title)
        {
            QuestBar bar = null;
            Assert.True(FieldWorld.Run(() => (bar = QuestListMenu.instance.GetComponentsInChildren<QuestBar>().FirstOrDefault(b => b.ListMenuItem.Title.StartsWith(title))) != null, 10f), title + " not listed");
            return bar;
        }

        // the quest NPC offers the quests of its shop; the first is accepted (its OK, then the confirmation), then reported
        // at the NPC once its monsters are defeated: the finish window shows the quest's rewards, and the menu then counts
        // it as cleared (the defeated monsters are the test's answer: the stand-in runs no battle)
        [Fact]
        public void QuestNpcAcceptsAQuestAndFinishesItWithItsRewards()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            QuestElement quest = GlobalResources.instance.questData.find(1001);
            try
            {
                NpcTalk.To(117);
                QuestOrderCategoryMenu menu = Window<QuestOrderCategoryMenu>();
                Player.Click(menu.transform.Find("Buttons/NoOrderButton").gameObject);
                Player.Click(Bar("はじまりの町").gameObject);
                Player.Click(Bar(quest.quest_name).gameObject);
                Player.Click(Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance != null && QuestOrderCategoryMenu.instance.AcceptQuestNum == 1, 10f));

                // its three slimes defeated: the quest is ready to report
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, (rq, so) =>
                {
                    so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteShort(1);
                    so.WriteInt(1001); so.WriteInt(3); so.WriteInt(0); so.WriteInt(0); so.WriteLongLong(0L);
                    so.WriteBool(false);
                    so.WriteInt(0); so.WriteInt(0); so.WriteInt(0); so.WriteBool(false); so.WriteBool(false);
                });
                // the menu closed, and the NPC talked to again
                QuestOrderCategoryMenu.instance.WindowClose();
                Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance == null, 5f));
                NpcTalk.To(117);
                menu = Window<QuestOrderCategoryMenu>();
                Player.Click(menu.transform.Find("Buttons/NPCReportButton").gameObject);

                Player.Click(Bar(quest.quest_name).gameObject);
                Player.Click(Window<QuestDetailMenu>().transform.Find("AcceptOrder/FinishButton").gameObject);
                QuestFinishMenu finish = Window<QuestFinishMenu>();
                Assert.True(FieldWorld.Run(() => finish.transform.Find("RewardLabel").GetComponent<UILabel>().text != "", 10f));
                Assert.Contains("500", finish.transform.Find("RewardLabel").GetComponent<UILabel>().text);
                Player.Click(finish.transform.Find("OKButton").gameObject);
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Run(() => false, 2f);

                // the quest menu of the main menu then counts the cleared quest
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance == null, 5f));
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.QUEST);
                Assert.True(FieldWorld.Run(() => window.transform.Find("Buttons/ClearOrderButton/Label").GetComponent<UILabel>().text.EndsWith("(1)"), 15f));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                // a new character's quests again
                Items.ItemServer.Alice.AcceptedQuests.Clear();
                Items.ItemServer.Alice.ClearedQuests.Clear();
                // closed as its close button does (the menu's own destroy leaves the quest list and the hidden HUD)
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }
    }
}

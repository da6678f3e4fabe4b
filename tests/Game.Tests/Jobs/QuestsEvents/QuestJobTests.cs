using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestJobTests
    {
        static string Label(GameObject window, string button)
        {
            return window.transform.Find("Buttons/" + button + "/Label").GetComponent<UILabel>().text;
        }

        [Fact]
        public void QuestMenuOpensFromTheMenuCountingTheQuestsTheServerListsAsCleared()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt(16);        // success
                so.WriteShort(2);
                so.WriteInt(1001);      // "スライム退治" (Quests)
                so.WriteInt(9999);      // no such quest: not listed
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.QUEST);
                Assert.NotNull(window);
                Assert.True(FieldWorld.Run(() => Label(window, "ClearOrderButton").EndsWith(")"), 15f));
                Assert.EndsWith("(1)", Label(window, "ClearOrderButton"));
                Assert.EndsWith("(0)", Label(window, "PCInOrderButton"));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                // closed as its close button does (the menu's own destroy leaves the quest list and the hidden HUD)
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void ChoosingTheClearedCategoryListsTheGenresOfTheClearedQuests()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt(16); so.WriteShort(1); so.WriteInt(1001);   // "スライム退治", genre "はじまりの町"
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.QUEST);
                GameObject clearButton = window.transform.Find("Buttons/ClearOrderButton").gameObject;
                Assert.True(FieldWorld.Run(() => Label(window, "ClearOrderButton").EndsWith(")") && clearButton.activeInHierarchy, 15f));
                Player.Click(clearButton);
                QuestBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = QuestListMenu.instance.GetComponentsInChildren<QuestBar>(true)).Length == 1
                    && bars[0].ListMenuItem.OrderCategory == QuestUtilInfo.OrderCategory.CLEAR_ORDER, 5f));
                Assert.Equal("はじまりの町", bars[0].ListMenuItem.Title);
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                // closed as its close button does (the menu's own destroy leaves the quest list and the hidden HUD)
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }
    }
}

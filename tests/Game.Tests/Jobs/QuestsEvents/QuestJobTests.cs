using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestJobTests
    {
        static string Label(GameObject window, string field)
        {
            return window.transform.Find(field).GetComponent<UILabel>().text;
        }

        [Fact]
        public void QuestMenuOpensFromTheMenuCountingTheQuestsTheServerListsAsCleared()
        {
            FieldWorld.Enter();
            QuestAnswers.Basics();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt(16);        // success
                so.WriteShort(2);
                so.WriteInt(1001);      // "Slimes in the meadow" (Quests)
                so.WriteInt(9999);      // no such quest: not listed
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.QUEST);
                Assert.NotNull(window);
                Assert.True(FieldWorld.Run(() => Label(window, "m_pcClearOrderLabel").EndsWith(")"), 15f));
                Assert.EndsWith("(1)", Label(window, "m_pcClearOrderLabel"));
                Assert.EndsWith("(0)", Label(window, "m_pcInOrderLabel"));
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

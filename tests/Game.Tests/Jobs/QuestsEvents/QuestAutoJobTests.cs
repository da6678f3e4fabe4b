using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestAutoJobTests
    {
        // (the test's answers: a cleared trigger quest and the server's random pick among its next quests)
        [Fact]
        public void TalkingToAQuestNpcAutoAcceptsTheNextQuestOfAClearedTriggerQuest()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt(16); so.WriteShort(1); so.WriteInt(1001);
            });
            int trigger = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT, PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT, (rq, so) =>
            {
                trigger = rq.ReadInt();
                so.WriteInt(16); so.WriteInt(1); so.WriteInt(1002);
            });
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
            try
            {
                NpcTalk.To(117);    // the quest NPC (Consts: clearing 1001 auto-accepts 1002)
                // "Slimes again" is accepted and marked new in the quest list; an OK window tells of it
                Assert.True(FieldWorld.Run(() => trigger != 0 && QuestUtil.ContainsNewAcceptQuest(1002), 15f));
                Assert.Equal(1001, trigger);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null, 5f));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }
    }
}

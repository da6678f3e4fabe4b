using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestAutoJobTests
    {
        [Fact]
        public void TalkingToAQuestNpcAutoAcceptsTheNextQuestOfAClearedTriggerQuest()
        {
            FieldWorld.Enter();
            QuestAnswers.Basics();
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
            // a quest NPC as the NPC table gives it (Consts: clearing 1001 auto-accepts 1002)
            var npc = new NPCElement { npcNo = 900, npcType = (byte)NPCType.Quest, name = "Quest board", shopNos = new[] { 0 },
                message1 = "", message2 = "", message3 = "" };
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
            try
            {
                PlayerController.inst.StartCoroutine(NPCController.ExecNPCFunctionTask(npc, 0, null));
                // "Slimes again" is accepted and marked new in the quest list; an OK window tells of it
                Assert.True(FieldWorld.Run(() => QuestUtil.ContainsNewAcceptQuest(1002), 15f));
                Assert.Equal(1001, trigger);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null, 5f));
            }
            finally
            {
                foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }
    }
}

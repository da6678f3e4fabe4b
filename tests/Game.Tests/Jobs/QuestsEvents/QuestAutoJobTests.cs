using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestAutoJobTests
    {
        // (Alice cleared the trigger quest 1001 on the server stand-in: a new character cannot have slain its slimes)
        [Fact]
        public void TalkingToAQuestNpcAutoAcceptsTheNextQuestOfAClearedTriggerQuest()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.AcceptedQuests.Remove(1002);
            alice.ClearedQuests.Remove(1002);
            alice.ClearedQuests.Add(1001);
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
            try
            {
                NpcTalk.To(117);    // the quest NPC (Consts: clearing 1001 auto-accepts 1002)
                // "Slimes again" is accepted and marked new in the quest list; an OK window tells of it
                Assert.True(FieldWorld.Run(() => alice.AcceptedQuests.Contains(1002) && QuestUtil.ContainsNewAcceptQuest(1002), 15f));
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal("「草原の見回り」を自動で受けました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                alice.ClearedQuests.Remove(1001);
                alice.AcceptedQuests.Remove(1002);
                foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
                if (QuestOrderCategoryMenu.instance != null) QuestOrderCategoryMenu.instance.WindowClose();
                FieldWorld.Leave();
            }
        }
    }
}

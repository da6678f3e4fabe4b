using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class QuestAutoJobTests
    {
        // (Alice cleared the trigger quest 1001 on the server stand-in: a new character cannot have slain its slimes; the meadow's
        // sight, achievement 7, is taken from her meanwhile, so that 1002 is not ready to report at once)
        [Fact]
        public void TalkingToAQuestNpcAutoAcceptsTheNextQuestOfAClearedTriggerQuest()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.AcceptedQuests.Remove(1002);
            alice.ClearedQuests.Remove(1002);
            alice.ClearedQuests.Add(1001);
            bool seen;
            lock (alice.Achievements) seen = alice.Achievements.RemoveAll(a => a.Key == 7) > 0;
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

                // its OK: the NPC has nothing more to offer or to take a report of, so its menu closes and the HUD is back
                FieldWorld.Tap(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 10f), "the HUD did not come back");
            }
            finally
            {
                alice.ClearedQuests.Remove(1001);
                alice.AcceptedQuests.Remove(1002);
                if (seen) lock (alice.Achievements) alice.Achievements.Add(new System.Collections.Generic.KeyValuePair<int, bool>(7, true));
                foreach (OkWindowExec w in Object.FindObjectsOfType<OkWindowExec>()) Object.Destroy(w.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}

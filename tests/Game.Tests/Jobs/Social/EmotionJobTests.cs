using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class EmotionJobTests
    {
        // the emotion menu lists the emotions open to the player: the free one, the one a cleared quest releases and the
        // item emotion the account holds (the account's emotion and the cleared quest, which a new character lacks, are set
        // on the server stand-in); its close gives the field back
        [Fact]
        public void EmotionMenuListsTheEmotionsTheAccountAndItsClearedQuestsRelease()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            lock (account.Emotions) account.Emotions.Add(3);      // Dance (an item emotion)
            alice.ClearedQuests.Add(900);                         // the quest that releases Bow
            try
            {
                // the login's check of the account's emotions, again now that the account holds one
                CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask());
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.EMOTION);
                UILabel name = window.transform.Find("EmotionNameLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => name.text == "Wave", 10f));
                var shown = window.GetComponentsInChildren<EmotionBar>().Where(b => b.Element != null).Select(b => b.Element.emotion_name);
                Assert.Equal(new[] { "Wave", "Bow", "Dance" }, shown);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (account.Emotions) account.Emotions.Clear();
                alice.ClearedQuests.Remove(900);
                FieldWorld.Leave();
            }
        }
    }
}

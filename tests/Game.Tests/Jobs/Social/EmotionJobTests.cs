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
        // item emotion the account holds (the account's emotion and the cleared quest are what a new character lacks);
        // its close gives the field back
        [Fact]
        public void EmotionMenuListsTheEmotionsTheAccountAndItsClearedQuestsRelease()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EMOTION_LIST, PacketType.PACKET_TYPE_EMOTION_LIST, (rq, so) =>
            {
                so.WriteInt(1);
                so.WriteInt(3);                     // Dance (an item emotion) is the account's
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(1);
                so.WriteInt(900);                   // the quest that releases Bow
            });
            try
            {
                // the login's check of the account's emotions, again now that the server answers it
                CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask());
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.EMOTION);
                UILabel name = window.transform.Find("EmotionNameLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => name.text == "Wave", 10f));
                var shown = window.GetComponentsInChildren<EmotionBar>().Where(b => b.Element != null).Select(b => b.Element.emotion_name);
                Assert.Equal(new[] { "Wave", "Bow", "Dance" }, shown);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }
    }
}

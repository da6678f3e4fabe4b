using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class MobBookJobTests
    {
        [Fact]
        public void MobBookFromTheMenuShowsItsMenuOnceTheClearedQuestsAreReadAndItsCloseButtonGivesTheMainUIBack()
        {
            FieldWorld.Enter();
            int questListAsked = 0;
            // the mob list waits for the cleared quests (the fields a mob is shown in unlock by quest): none cleared
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) => {
                questListAsked++;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(0);
            });
            try
            {
                // the mob book sets no window manager: its menu window is the job's window
                FieldWorld.Open(MainMenuExec.UIManagerKind.MONSTER_COLLECTS);
                MobBook.MenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<MobBook.MenuWindow>()) != null, 10f));
                Assert.Equal(1, questListAsked);
                Assert.False(UIManager.MainUIVisible);

                menu.OnBackKey();
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MobBook.MenuWindow>() == null, 5f));
                Assert.True(UIManager.MainUIVisible);
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}

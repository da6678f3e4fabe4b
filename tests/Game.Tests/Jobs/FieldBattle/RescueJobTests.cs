using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class RescueJobTests
    {
        // the rescue board of field 1 (NPC 6) asks the server for the open relief requests and lays out its page of
        // bars; a new character has taken no quest, so the request for quest 900 is not posted; closing the board gives
        // the field back
        [Fact]
        public void RescueBoardAsksForTheRequestsAndPostsNoneOfAnUntakenQuest()
        {
            FieldWorld.Enter();
            int asked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_RELIFE_LIST, PacketType.PACKET_TYPE_RELIFE_LIST, (rq, so) =>
            {
                asked++;
                so.WriteInt(1);                        // one request
                so.WriteLongLong(77);                  // room
                so.WriteInt(900);                      // quest
                so.WriteInt(42);                       // posted by
                so.WriteInt(1);
                so.WriteInt(4);                        // joined / wanted
                so.WriteInt(1);
                so.WriteInt(1);                        // fields
                so.WriteInt(0);                        // port
            });
            RescueBoard.UI.RescueBoardWindow board = null;
            try
            {
                FieldNpc.Talk(6);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<RescueBoard.UI.RescueBoardWindow>()) != null && asked > 0, 5f), "the board did not ask for the requests");
                FieldWorld.Run(() => false, 0.5f);
                RescueBoard.UI.RescueInfoBar[] bars = board.ScrollBarPanel.BarRoot.GetComponentsInChildren<RescueBoard.UI.RescueInfoBar>(true);
                Assert.Equal(10, bars.Length);
                Assert.DoesNotContain(bars, b => b.gameObject.activeSelf);

                Player.Click(board.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => board == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}

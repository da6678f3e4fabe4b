using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class QuestDungeonJobTests
    {
        // the quest-dungeon guide of field 1 (NPC 5) asks whether to enter; on "yes" the game asks the server for the
        // map change to the dungeon reception and keeps the field (and entrance) to come back to
        [Fact]
        public void QuestDungeonGuideSendsThePlayerToTheReceptionRememberingTheWayBack()
        {
            FieldWorld.Enter();
            int playerNo = NetManager.inst.mainPlayer.playerNo;
            PlayerPrefs.DeleteKey("QueDunTransfer-" + playerNo);
            try
            {
                FieldNpc.Talk(5);
                FieldNpc.ReadToTheEnd();
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the entry was not offered");
                Assert.Equal("クエストダンジョンに入りますか？",
                    ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(ask.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<QueDunTransfer>() == null, 5f), "the transfer did not end");
                Assert.Equal(1, PlayerPrefs.GetInt("QueDunTransfer-" + playerNo, 0));
                Assert.Equal(0, PlayerPrefs.GetInt("QueDunTransferEnt-" + playerNo, -1));
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}

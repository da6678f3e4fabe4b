using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class QuestDungeonJobTests
    {
        // the quest-dungeon guide of field 1 (NPC 5) asks whether to enter; on "yes" the game asks the server for the
        // map change to the dungeon reception (field 10001) and keeps the field (and entrance) to come back to, which the
        // reception's way out, which the stick walks the player into, leads to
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

                // the server moves the player: the game logs in again to the reception
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 10001 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the reception was not entered");
                Assert.Equal("クエストダンジョン受付", SceneManager.currentField.field_jname);

                // the reception's way out (FieldPortals) takes the player back to the field the guide stood in
                PortalController exit = null;
                Assert.True(FieldWorld.Run(() => (exit = SceneManager.portalManager.Portal.Find(p => p != null && p.toFieldNo == 10001)) != null, 10f), "no way out");
                Vector3 way = exit.transform.position - PlayerController.inst.transform.position;
                way.y = 0f;
                Input.SetAxis("Horizontal", way.normalized.x);
                Input.SetAxis("Vertical", way.normalized.z);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the way out did not lead back");
            }
            finally
            {
                Input.SetAxis("Horizontal", 0f);
                Input.SetAxis("Vertical", 0f);
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class UserRaidJobTests
    {
        // the raid reception of field 1 (NPC 4) asks the server which raid is open; nobody started one (a raid's starting
        // item does), so the reception says so and gives the field back
        [Fact]
        public void RaidReceptionSaysNoRaidIsOpen()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(4);
                FieldNpc.ReadToTheEnd();
                OkWindowExec none = null;
                Assert.True(FieldWorld.Run(() => (none = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "no answer shown");
                Assert.Equal("受付中のレイドがありません。", none.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(none.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UserRaidTransfer>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f),
                    "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // raid 7 is open (another player started it: the test's answer to which raid is open); the reception offers the
        // challenge, and on "yes" the server makes a raid room on the raid's field (UserRaids: 30004) and takes the player
        // in, where the raid's controller runs with the HUD back, its play begins and its exit button leaves
        [Fact]
        public void RaidReceptionTakesThePlayerIntoTheOpenRaid()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_USER_RAID_START_UID, PacketType.PACKET_TYPE_USER_RAID_START_UID, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(7);
            });
            try
            {
                FieldNpc.Talk(4);
                FieldNpc.ReadToTheEnd();
                YesNoExec offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the challenge was not offered");
                Assert.Equal("レイドに挑戦しますか？", offer.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(offer.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30004 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the raid was not entered");
                Assert.Equal("レイドの戦場", SceneManager.currentField.field_jname);
                Assert.NotNull(UserRaidMapController.instance);

                // entering ends the room's waiting (the controller's start request); the server starts the raid: its play
                // begins and the HUD's exit button (its text the string table's) comes back; yes on its question leaves
                GameObject exit = null;
                Assert.True(FieldWorld.Run(() => UserRaidMapController.instance.GetState() == UGUI.DungeonController.PvController.PvState.Playing
                    && (exit = Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject).activeInHierarchy, 10f), "the raid's play did not begin");
                string label = StringTable.GetStringTable(StringTable.TableData.System_UI_2957);
                Assert.NotEqual(string.Empty, label);
                Assert.Equal(label, exit.GetComponentInChildren<UnityEngine.UI.Text>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(exit);
                YesNoExec question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no question");
                Player.Click(question.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo != 30004 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the raid was not left");
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

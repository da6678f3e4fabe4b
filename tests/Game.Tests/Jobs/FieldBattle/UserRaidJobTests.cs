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
        // in, where the raid's controller runs with the HUD back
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
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (NetManager.inst.channelFieldNo != 1)
                {
                    CommonApi.MapChange(1);
                    FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f);
                }
                FieldWorld.Leave();
            }
        }
    }
}

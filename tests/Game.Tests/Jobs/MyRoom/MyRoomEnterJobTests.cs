using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomEnterJobTests
    {
        [Fact]
        public void MyRoomDoorAsksToEnterTheCharactersOwnRoom()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            int asked = -1, entering = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (rq, so) =>
            {
                asked = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(1);         // room type
                so.WriteInt(1);         // housing level
                so.WriteInt(0);         // housing exp
                so.WriteInt(20);        // objects
                so.WriteBool(false);    // friends may enter
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, (rq, so) =>
            {
                entering = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
            });
            try
            {
                bool finished = false;
                new MyRoomEnter.UIClient().Start(() => finished = true);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MyRoomEnter.MenuWindow>() != null, 10f), "the room menu did not open");
                Assert.Equal(me, asked);
                Player.Click("m_go_my_room_button");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => entering >= 0 && Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 10f), "the refused entry was not reported");
                Assert.Equal(me, entering);
                Assert.False(finished);
            }
            finally
            {
                GuildAnswers.Close("MenuWindow", "YesNoWindow", "OKWindow2");
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class ModelRoomJobTests
    {
        [Fact]
        public void ModelRoomDialogTakesTheCharacterHomeToItsOwnRoom()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            int entering = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, (rq, so) =>
            {
                entering = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
            });
            try
            {
                bool finished = false;
                new ModelRoom.UIClient().Start(() => finished = true, NetManager.inst.channelFieldNo);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ModelRoom.BulkPurchaseDialog>() != null, 10f), "the model room dialog did not open");
                Player.Click("m_go_my_room_button");
                Assert.True(FieldWorld.Run(() => entering >= 0, 10f), "no enter request was sent");
                Assert.Equal(me, entering);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ModelRoom.BulkPurchaseDialog>() == null, 5f), "the dialog stayed open");
            }
            finally
            {
                GuildAnswers.Close("BulkPurchaseDialog");
                FieldWorld.Leave();
            }
        }
    }
}

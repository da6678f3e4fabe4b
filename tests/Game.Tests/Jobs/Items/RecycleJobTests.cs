using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class RecycleJobTests
    {
        [Fact]
        public void RecycleNpcOpensTheRecycleMenuWithThePointsThePlayerHolds()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((1001, 3), (2001, 1));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_RECYCLE_POINT_INFO, PacketType.PACKET_TYPE_GET_RECYCLE_POINT_INFO, (rq, so) => {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(1234);                 // recycle points held
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO, PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO, (rq, so) => {
                so.WriteInt(20);                   // capacity, no avatars kept
                so.WriteInt(0);
            });
            try
            {
                FieldWorld.TalkTo(5005);           // the recycler
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<RecyclePoint.RecyclePointTopMenu>() != null, 10f));
                Assert.Equal(1234, RecyclePoint.RecyclePointManager.instance.PossessionRecyclePoint);
            }
            finally
            {
                RecyclePoint.RecyclePointTopMenu menu = Object.FindObjectOfType<RecyclePoint.RecyclePointTopMenu>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                ItemServer.Leave();
            }
        }
    }
}

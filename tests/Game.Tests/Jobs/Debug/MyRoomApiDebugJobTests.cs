using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class MyRoomApiDebugJobTests
    {
        [Fact]
        public void MyRoomApiDebugOpensTheDefaultRoomForACharacterWithoutARoom()
        {
            FieldWorld.Enter();
            int askedFor = -1, opened = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (rq, so) =>
            {
                askedFor = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.CHARACTER_ROOM_IS_NOT_REGISTERED);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_OPEN, PacketType.PACKET_TYPE_MYROOM_OPEN, (rq, so) =>
            {
                opened = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            var tester = new GameObject("MyRoomApiDebug").AddComponent<MyRoomApiDebug>();
            try
            {
                tester.StartCoroutine(tester.OpenMyRoom());
                Assert.True(FieldWorld.Run(() => opened >= 0, 10f));
                Assert.Equal(PlayerController.inst.playerStatus.charaNo, askedFor);
                Assert.Equal(0, opened);
            }
            finally { Object.Destroy(tester.gameObject); FieldWorld.Leave(); }
        }
    }
}

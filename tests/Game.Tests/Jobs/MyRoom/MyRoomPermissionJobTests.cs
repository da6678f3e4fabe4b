using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomPermissionJobTests
    {
        [Fact]
        public void PublishSettingsCloseTheRoomToVisitorsInAbsenceKeepingTheCapacity()
        {
            FieldWorld.Enter();
            bool? open = null;
            int capacity = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(1);         // room type
                so.WriteInt(1);         // housing level
                so.WriteInt(0);         // housing exp
                so.WriteInt(20);        // objects
                so.WriteBool(true);     // visitors may enter while away
                so.WriteInt(3);         // capacity
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN, PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN, (rq, so) =>
            {
                open = rq.ReadBool();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY, PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY, (rq, so) =>
            {
                capacity = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            try
            {
                var operations = new global::MyRoom.Operations();
                operations.CreateOperations(new global::MyRoom.OperationFactory());
                var factory = new global::MyRoom.UIFactory(() => { });
                factory.operations = operations;
                global::MyRoom.PublishSettingWindow window = factory.CreatePublishSettingWindow();
                Assert.True(FieldWorld.Run(() => operations.publish_setting_manager.maxPerson == 3, 10f), "the room's settings were not read");
                Player.Click(window.transform.Find("m_permission_button").gameObject);
                Player.RunFrames(1);
                Player.Click(window.transform.Find("m_decision_button").gameObject);
                Assert.True(FieldWorld.Run(() => open.HasValue && capacity >= 0, 10f), "the settings were not sent");
                Assert.False(open.Value);
                Assert.Equal(3, capacity);
            }
            finally
            {
                GuildAnswers.Close("PublishSettingWindow", "OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}

using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomMenuJobTests
    {
        [Fact]
        public void HousingMenuListsTheSelectableRoomsMarkingTheOneInUse()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(2);         // room type in use
                so.WriteInt(1);         // housing level
                so.WriteInt(0);         // housing exp
                so.WriteInt(20);        // objects
                so.WriteBool(false);    // visitors may enter while away
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_TYPE, PacketType.PACKET_TYPE_MYROOM_GET_TYPE, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(3);
                so.WriteInt(1);
                so.WriteInt(2);
                so.WriteInt(5);
            });
            try
            {
                bool finished = false;
                new global::MyRoom.UIClient().Start(() => finished = true);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null, 5f), "the housing menu did not open");
                Player.Click(menu.transform.Find("MenuUI/m_room_change_button").gameObject);
                global::MyRoom.RoomBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::MyRoom.RoomBar>()).Length == 3, 10f), "the selectable rooms were not listed");
                bool[] inUse = bars.OrderBy(b => ((global::MyRoom.RoomBar.BarMetaData)b.MetaData).id)
                    .Select(b => b.transform.Find("m_e_label").GetComponent<UILabel>().enabled).ToArray();
                Assert.Equal(new[] { false, true, false }, inUse);
                Assert.False(finished);
            }
            finally
            {
                GuildAnswers.Close("HousingMenuWindow", "RoomChangeMenuWindow");
                FieldWorld.Leave();
            }
        }
    }
}

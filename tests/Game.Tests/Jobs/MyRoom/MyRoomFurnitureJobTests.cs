using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomFurnitureJobTests
    {
        [Fact]
        public void FurnitureListShowsThePlacedAndTheStoredFurniture()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            int room = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, (rq, so) =>
            {
                room = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(1);
                so.WriteLongLong(9001);     // the placed table
                so.WriteInt(0);             // direction
                so.WriteLongLong(0);        // placed on the floor
                so.WriteInt(0);             // placement
                so.WriteInt(7001);          // item
                so.WriteInt(2);
                so.WriteInt(3);             // panel x, y
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET, PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET, (rq, so) =>
            {
                so.WriteInt(50);            // capacity
                so.WriteInt(1);
                so.WriteLongLong(9002);     // the stored chair
                so.WriteInt(7002);
                so.WriteInt(1);
            });
            try
            {
                new global::MyRoom.UIClient().Start(() => { });
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null, 5f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_list_button").gameObject);
                global::GuildRoom.FurnitureBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::GuildRoom.FurnitureBar>()).Length == 2, 10f), "the furniture was not listed");
                Assert.Equal(me, room);
                bars = bars.OrderBy(b => ((global::GuildRoom.FurnitureBar.BarMetaData)b.MetaData).furniture.uid).ToArray();
                var listed = bars.Select(b => (global::GuildRoom.FurnitureBar.BarMetaData)b.MetaData).ToArray();
                Assert.Equal(new[] { 7001, 7002 }, listed.Select(m => m.furniture.id).ToArray());
                Assert.Equal(new[] { true, false }, listed.Select(m => m.is_arranged).ToArray());
                Assert.Equal("Oak table", bars[0].transform.Find("m_name_label").GetComponent<UILabel>().text);
            }
            finally
            {
                GuildAnswers.Close("HousingMenuWindow", "FurnitureListWindow");
                FieldWorld.Leave();
            }
        }
    }
}

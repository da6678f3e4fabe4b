using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomCreateJobTests
    {
        [Fact]
        public void FurnitureCraftingListsTheRecipesInTheWorkshopSlots()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(2);
                so.WriteInt(0); so.WriteInt(801); so.WriteInt(0);       // slot 0: recipe 801, done
                so.WriteInt(1); so.WriteInt(802); so.WriteInt(7200);    // slot 1: recipe 802, two hours left
                so.WriteInt(1);
                so.WriteInt(2);                                         // slot 2 is free
            });
            try
            {
                new global::MyRoom.UIClient().Start(() => { });
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null, 5f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_create_button").gameObject);
                global::MyRoom.FurnitureCreatingBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::MyRoom.FurnitureCreatingBar>()).Length == 2, 10f), "the workshop slots were not listed");
                var slots = bars.Select(b => (global::MyRoom.FurnitureCreatingBar.BarMetaData)b.MetaData).OrderBy(m => m.frame_index).ToArray();
                Assert.Equal(new[] { 801, 802 }, slots.Select(m => m.recipe_id).ToArray());
                Assert.Equal(new[] { true, false }, slots.Select(m => m.is_finished).ToArray());
            }
            finally
            {
                GuildAnswers.Close("HousingMenuWindow", "FurnitureCreateMenuWindow");
                FieldWorld.Leave();
            }
        }
    }
}

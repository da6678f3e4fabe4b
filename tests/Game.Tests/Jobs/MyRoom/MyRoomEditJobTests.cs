using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomEditJobTests
    {
        // in the own room, the housing menu's layout change asks first (YesNoWindow2) and then changes the field to the room's
        // edit map (TransferEditMyRoomId 23, the edit map of the room type), where the layout is laid out for editing; there the
        // HUD's edit icon opens the placement menu: a floor piece of the garage is chosen, placed and the room published, the
        // server keeps it in the room, and back in the room (field 22) it stands there
        [Fact]
        public void LayoutChangeTakesTheCharacterToTheRoomsEditMap()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            try
            {
                // a new character holds no furniture: the table (item 7001) is put in its garage on the server
                alice.Furniture.Add(new BagItem { Uid = 88002, No = 7001, Count = 1 });
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_change_layout_button").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f), "no question to change the layout");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 23 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the edit map was not entered");
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().is_layout_room);
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(23));

                OKWindowWithMultiMessage told = GuildWorld.PlaceTableAndPublish(StringTable.GetStringTable(StringTable.TableData.DIALOG_MESSAGE_MYROOM_PUBLISH));
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.DIALOG_MESSAGE_MYROOM_PUBLISH_SUCCESS), message);
                Assert.NotEmpty(message);
                Assert.Empty(alice.Furniture);
                Assert.Equal(7001, Assert.Single(alice.MyRoomLayout).Item.No);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the room was not entered again");
                Assert.True(FieldWorld.Run(GuildWorld.TableStands, 10f), "the table does not stand in the room");
            }
            finally
            {
                alice.Furniture.Clear();
                alice.MyRoomLayout.Clear();
                GuildWorld.Close("HousingMenuWindow", "YesNoWindow2", "UIClient", "DeployFurnitureMenuWindow", "FloorFurniturePlacementWindow", "SelectFurnitureWindow",
                    "FurnitureMovementUI", "PublishMenuWindow", "YesNoWindow", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomEditJobTests
    {
        // in the guild room, the leader's housing window (from the room's NPC) asks to change the layout and then changes the
        // field to the guild room's layout map (LayoutMapNo 21), where the layout is laid out for editing; there the HUD's edit
        // icon opens the placement menu: a floor piece of the guild's garage is chosen, placed and the layout published, the
        // server keeps it in the room, and back in the guild room it stands there
        [Fact]
        public void HousingLayoutChangeTakesTheLeaderToTheLayoutMap()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                // a new guild holds no furniture: the table (item 7001) is put in its garage on the server
                guild.Furniture.Add(new BagItem { Uid = 88003, No = 7001, Count = 1 });
                GuildWorld.EnterGuildRoom();
                GuildWorld.Talk(144);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.FacilityWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the facility window did not open");
                Player.Click("FacilityWindow/Menu/HousingButton");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.HousingWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the housing window did not open");
                Player.Click("HousingWindow/Menu/ChangeButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f), "no question to change the layout");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 21 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the layout map was not entered");
                Assert.NotNull(GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager);

                // the layout change started: the room's window shows nothing more over the map (no notice, no housing window);
                // its empty client is left under the UI root, which the field change here keeps, and would be found by name by
                // the edit menu's CreateUi: it goes as the field it belongs to
                FieldWorld.Run(() => false, 0.5f);
                Assert.Null(GameObject.Find("UIClient/OKWindow"));
                Assert.Null(Object.FindObjectOfType<global::GuildRoom.HousingWindow>());
                GuildWorld.Close("UIClient");
                OKWindowWithMultiMessage told = GuildWorld.PlaceTableAndPublish(StringTable.GetStringTable(StringTable.TableData.temp4805));
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.temp4888), message);
                Assert.NotEmpty(message);
                Assert.Empty(guild.Furniture);
                Assert.Equal(7001, Assert.Single(guild.RoomLayout).Item.No);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("PublishMenuWindow/CloseButton"), 5f), "the publish menu did not come back");

                // the HUD's exit button leaves the layout map after its question, back into the guild room
                GameObject exit = Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject;
                Assert.True(FieldWorld.Run(() => exit.activeInHierarchy, 10f), "no exit button");
                Player.Click(exit);
                YesNoWindow leave = null;
                Assert.True(FieldWorld.Run(() => (leave = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "not asked");
                Player.Click(leave.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 20 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the layout map was not left");
                Assert.False(exit.activeSelf);
                Assert.True(FieldWorld.Run(GuildWorld.TableStands, 10f), "the table does not stand in the guild room");
            }
            finally
            {
                guild.Furniture.Clear();
                guild.RoomLayout.Clear();
                GuildWorld.Close("UIClient", "YesNoWindow2", "OKWindow2", "DeployFurnitureMenuWindow", "FloorFurniturePlacementWindow", "SelectFurnitureWindow",
                    "FurnitureMovementUI", "PublishMenuWindow", "YesNoWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

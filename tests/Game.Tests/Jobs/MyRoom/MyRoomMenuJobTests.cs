using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomMenuJobTests
    {
        // in the own room, its NPC (154) opens the housing menu; the room change lists the rooms the character may choose,
        // the one it lives in marked, and that room cannot be changed to
        [Fact]
        public void HousingMenuListsTheRoomInUseWhichCannotBeChangedTo()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                Assert.Equal(22, NetManager.inst.channelFieldNo);
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("MenuUI/m_room_change_button").gameObject);
                global::MyRoom.RoomBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::MyRoom.RoomBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the rooms were not listed");
                var room = (global::MyRoom.RoomBar.BarMetaData)bar.MetaData;
                Assert.Equal(1, room.id);
                Assert.True(room.is_using);
                Player.Click(bar.gameObject);
                global::MyRoom.RoomChangeWindow change = null;
                Assert.True(FieldWorld.Run(() => (change = Object.FindObjectOfType<global::MyRoom.RoomChangeWindow>()) != null, 5f), "no room window");
                Assert.Equal(GlobalResources.instance.myRoomTypeData.Find(1).type_name, change.transform.Find("RoomNameLabel").GetComponent<UILabel>().text);
                Assert.False(change.transform.Find("ChangeButton").GetComponent<UITextButton>().is_enabled);
            }
            finally
            {
                GuildWorld.Close("HousingMenuWindow", "RoomChangeMenuWindow", "RoomChangeWindow");
                GuildWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomEditJobTests
    {
        // in the own room, the housing menu's layout change asks first (YesNoWindow2) and then changes the field to the room's
        // edit map (TransferEditMyRoomId 23, the edit map of the room type), where the layout is laid out for editing
        [Fact]
        public void LayoutChangeTakesTheCharacterToTheRoomsEditMap()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_change_layout_button").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f), "no question to change the layout");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 23 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the edit map was not entered");
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().is_layout_room);
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(23));
            }
            finally
            {
                GuildWorld.Close("HousingMenuWindow", "YesNoWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomEnterJobTests
    {
        // the my-room door (NPC 155) asks the character's room (MYROOM_BASE_INFO); going to the own room asks to enter
        // (MYROOM_CHECK_ENTER) and changes the field to the my-room map (TransferMyRoomId 22, the map of the character's room
        // type in MyRoomType), where the room is laid out and the room's NPC stands
        [Fact]
        public void MyRoomDoorTakesTheCharacterIntoItsOwnRoom()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.Talk(155);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MyRoomEnter.MenuWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the room menu did not open");
                Player.Click("m_go_my_room_button");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the room was not entered");
                Assert.True(FieldWorld.Run(() => GuildWorld.Npc(154) != null, 10f), "the room's NPC is not there");
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(22));
            }
            finally
            {
                GuildWorld.Close("MenuWindow", "YesNoWindow", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

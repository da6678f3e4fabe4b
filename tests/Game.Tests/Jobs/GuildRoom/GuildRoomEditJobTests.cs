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
        // field to the guild room's layout map (LayoutMapNo 21), where the layout is laid out for editing
        [Fact]
        public void HousingLayoutChangeTakesTheLeaderToTheLayoutMap()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                GuildWorld.EnterGuildRoom();
                GuildWorld.Talk(144);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.FacilityWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the facility window did not open");
                Player.Click("FacilityWindow/Menu/HousingButton");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.HousingWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the housing window did not open");
                Player.Click("HousingWindow/Menu/ChangeButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f), "no question to change the layout");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 21 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the layout map was not entered");
                Assert.NotNull(GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager);

                // the HUD's exit button leaves the layout map after its question, back into the guild room
                GameObject exit = Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject;
                Assert.True(FieldWorld.Run(() => exit.activeInHierarchy, 10f), "no exit button");
                Player.Click(exit);
                YesNoWindow leave = null;
                Assert.True(FieldWorld.Run(() => (leave = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "not asked");
                Player.Click(leave.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 20 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the layout map was not left");
                Assert.False(exit.activeSelf);
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "OKWindow2");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

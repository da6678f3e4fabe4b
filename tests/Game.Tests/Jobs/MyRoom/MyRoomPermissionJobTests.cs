using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomPermissionJobTests
    {
        // in the own room, the housing menu's permission button lists the friends the room lets in (none); its publish
        // setting opens the room to visitors while the owner is away, which the server keeps
        [Fact]
        public void PublishSettingsOpenTheRoomToVisitorsInAbsence()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_permission_button").gameObject);
                global::MyRoom.PermissionMenuWindow permission = null;
                Assert.True(FieldWorld.Run(() => (permission = Object.FindObjectOfType<global::MyRoom.PermissionMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the permission menu did not open");
                Assert.Empty(Object.FindObjectsOfType<global::MyRoom.PermissionBar>());

                Assert.False(alice.MyRoomFriendsMayEnter);
                Player.Click(permission.transform.Find("PublishSettingButton").gameObject);
                global::MyRoom.PublishSettingWindow publish = null;
                Assert.True(FieldWorld.Run(() => (publish = Object.FindObjectOfType<global::MyRoom.PublishSettingWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the publish setting did not open");
                Player.Click(publish.transform.Find("m_permission_button").gameObject);
                Player.RunFrames(1);
                Player.Click(publish.transform.Find("m_decision_button").gameObject);
                Assert.True(FieldWorld.Run(() => alice.MyRoomFriendsMayEnter && ConnectingDialogBase.Inst == null, 10f), "the setting was not kept");
                Assert.Equal(FieldWorld.Server.Settings.NewCharacter.GarageFrames, alice.MyRoomCapacity);     // the capacity the room reported, sent back
            }
            finally
            {
                alice.MyRoomFriendsMayEnter = false;
                GuildWorld.Close("HousingMenuWindow", "PermissionMenuWindow", "PublishSettingWindow", "OkWindow");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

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

        // the permission menu's 許可するフレンドを編集 lists the friends (Dina, a friend made before, playing on her own client)
        // with the housing level's limit (MyRoomLevelUpTable: 5 at level 1); Dina tapped goes to the allowed side, 決定 keeps
        // her on the room's allow-list (MYROOM_REMOVE_FRIENDS, MYROOM_ADD_FRIENDS), told, and the menu comes back listing her
        [Fact]
        public void AFriendPutOnTheAllowListIsKeptAndListed()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            using var dina = new OtherPlayer("Dina", 15);
            alice.Friends.Add(dina.Character.No);
            dina.Character.Friends.Add(alice.No);
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_permission_button").gameObject);
                global::MyRoom.PermissionMenuWindow permission = null;
                Assert.True(FieldWorld.Run(() => (permission = Object.FindObjectOfType<global::MyRoom.PermissionMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the permission menu did not open");
                Assert.Empty(permission.GetComponentsInChildren<global::MyRoom.PermissionBar>());
                Player.Click(permission.transform.Find("EditButton").gameObject);

                global::MyRoom.PermissionEditWindow edit = null;
                Assert.True(FieldWorld.Run(() => (edit = Object.FindObjectOfType<global::MyRoom.PermissionEditWindow>()) != null && ConnectingDialogBase.Inst == null
                    && edit.transform.Find("CandidateList").GetComponentInChildren<global::MyRoom.PermissionBar>() != null, 10f), "the friends were not listed");
                Assert.Equal("最大5人", edit.transform.Find("MaxCountLabel").GetComponent<UILabel>().text);
                global::MyRoom.PermissionBar friend = edit.transform.Find("CandidateList").GetComponentInChildren<global::MyRoom.PermissionBar>();
                Assert.Equal("Dina", friend.transform.Find("m_character_bar/m_character_name_label").GetComponent<UILabel>().text);
                Player.Click(friend.gameObject);
                Assert.True(FieldWorld.Run(() => edit.transform.Find("ApprovedList").GetComponentInChildren<global::MyRoom.PermissionBar>() != null, 5f), "Dina was not put on the allowed side");
                Assert.Null(edit.transform.Find("CandidateList").GetComponentInChildren<global::MyRoom.PermissionBar>());
                Player.Click(edit.transform.Find("DecisionButton").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the setting was not told");
                Assert.Equal("入室許可を設定しました。", told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(dina.Character.No, Assert.Single(alice.MyRoomAllowed));
                Player.Click(told.transform.Find("OKButton").gameObject);

                Assert.True(FieldWorld.Run(() => (permission = Object.FindObjectOfType<global::MyRoom.PermissionMenuWindow>()) != null && ConnectingDialogBase.Inst == null
                    && permission.GetComponentInChildren<global::MyRoom.PermissionBar>() != null, 10f), "the permission menu did not come back with Dina");
                Assert.Equal("Dina", permission.GetComponentInChildren<global::MyRoom.PermissionBar>().transform.Find("m_character_bar/m_character_name_label").GetComponent<UILabel>().text);
            }
            finally
            {
                alice.MyRoomAllowed.Clear();
                alice.Friends.Clear();
                GuildWorld.Close("HousingMenuWindow", "PermissionMenuWindow", "PermissionEditWindow", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

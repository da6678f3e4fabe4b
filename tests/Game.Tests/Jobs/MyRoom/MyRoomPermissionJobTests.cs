using System.Linq;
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
                global::MyRoom.PermissionMenuWindow permission = OpenPermissions();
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
                global::MyRoom.PermissionMenuWindow permission = OpenPermissions();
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

        // a friend who ends the friendship (Jade, on her own client: FRIEND_DEL) no longer counts on the allow-list: of the five
        // the room let in, the edit lists four allowed, and a fifth friend (Lou) tapped over is let in at the limit of 5
        [Fact]
        public void AFriendWhoEndsTheFriendshipLeavesHerPlaceOnTheAllowList()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            using var jade = new OtherPlayer("Jade", 15);
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_permission"));
            int[] friends = new[] { "Fen", "Gil", "Hal", "Ian", "Lou" }.Select(name =>
            {
                int no;
                FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = name, Level = 20 }, 5, out no);
                return no;
            }).ToArray();
            alice.Friends.AddRange(friends.Append(jade.Character.No));      // friends made before, Jade and four others allowed
            jade.Character.Friends.Add(alice.No);
            alice.MyRoomAllowed.AddRange(friends.Take(4).Append(jade.Character.No));
            try
            {
                jade.Send(new FrinedDelRequest(alice.No));
                Assert.True(FieldWorld.Run(() => jade.Received(PacketType.PACKET_TYPE_FRIEND_DEL_KBN) != null, 5f), "Jade's friendship did not end");

                global::MyRoom.PermissionMenuWindow permission = OpenPermissions();
                Player.Click(permission.transform.Find("EditButton").gameObject);
                global::MyRoom.PermissionEditWindow edit = null;
                Assert.True(FieldWorld.Run(() => (edit = Object.FindObjectOfType<global::MyRoom.PermissionEditWindow>()) != null && ConnectingDialogBase.Inst == null
                    && edit.transform.Find("CandidateList").GetComponentInChildren<global::MyRoom.PermissionBar>() != null, 10f), "the friends were not listed");
                Assert.Equal(4, edit.transform.Find("ApprovedList").GetComponentsInChildren<global::MyRoom.PermissionBar>().Length);
                global::MyRoom.PermissionBar lou = edit.transform.Find("CandidateList").GetComponentInChildren<global::MyRoom.PermissionBar>();
                Assert.Equal("Lou", lou.transform.Find("m_character_bar/m_character_name_label").GetComponent<UILabel>().text);
                Player.Click(lou.gameObject);
                Assert.True(FieldWorld.Run(() => edit.transform.Find("ApprovedList").GetComponentsInChildren<global::MyRoom.PermissionBar>().Length == 5, 5f), "Lou was not put on the allowed side");
                Player.Click(edit.transform.Find("DecisionButton").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the setting was not told");
                Assert.Equal("入室許可を設定しました。", told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(friends, alice.MyRoomAllowed.OrderBy(n => n));
                Player.Click(told.transform.Find("OKButton").gameObject);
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

        // in the own room, NPC 154's housing menu → its permission button: the permission menu
        static global::MyRoom.PermissionMenuWindow OpenPermissions()
        {
            GuildWorld.EnterMyRoom();
            GuildWorld.Talk(154);
            global::MyRoom.HousingMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
            Player.Click(menu.transform.Find("m_permission_button").gameObject);
            global::MyRoom.PermissionMenuWindow permission = null;
            Assert.True(FieldWorld.Run(() => (permission = Object.FindObjectOfType<global::MyRoom.PermissionMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the permission menu did not open");
            return permission;
        }
    }
}

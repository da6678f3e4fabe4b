using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class FriendJobTests
    {
        [Fact]
        public void FriendListOpensFromTheMenuListingTheFriendsTheServerSent()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_FRIENDINFO, PacketType.PACKET_TYPE_FRIENDINFO, (rq, so) =>
            {
                so.WriteByte(2);
                so.WriteInt(701); so.WriteStdString("Bob"); so.WriteShort(20); so.WriteByte(1); so.WriteByte(0);
                so.WriteInt(702); so.WriteStdString("Carol"); so.WriteShort(25); so.WriteByte(1); so.WriteByte(0);
                so.WriteBool(true);
                so.WriteBool(true); so.WriteBool(false);
                so.WriteByte(3); so.WriteByte(0);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                UILabel count = window.transform.Find("FriendCountLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => count.text.EndsWith("  2/" + FriendManager.FRIEND_MEMBER_MAX), 10f));
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy), 5f));
                FriendBar bob = window.GetComponentsInChildren<FriendBar>().First(b => b.gameObject.activeInHierarchy && b.transform.Find("m_NameLabel").GetComponent<UILabel>().text == "Bob");
                Assert.Equal("ch3", bob.transform.Find("m_OnlineLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                FriendManager.m_inst.AllDelete();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }

        // the friend menu's search button lists the players near the player (the server knows none here, so the test plays
        // another player standing nearby: Dave, a character of another account the server keeps); Dave's profile, apply, a
        // message and OK send the request: the server keeps it for Dave and the code says it was sent; Dave's yes (his
        // doing) makes him a friend
        [Fact]
        public void FriendSearchListsThePlayersNearbyAndAsksOneForFriendship()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_friend"));
            int daveNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Dave", Level = 12 }, 4, out daveNo);
            GameServer.Character dave = FieldWorld.Server.Accounts.FindCharacter(daveNo);
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MAP_NEAR_SESSION, PacketType.PACKET_TYPE_MAP_NEAR_SESSION, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteStdString("Dave", false); so.WriteShort(12); so.WriteByte(1); so.WriteInt(daveNo); so.WriteByte(2);
                so.WriteByte(0);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                // the friend list first (a new character has no friend)
                UILabel count = window.transform.Find("FriendCountLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => count.text.EndsWith(" 0/" + FriendManager.FRIEND_MEMBER_MAX), 10f));
                Player.Click(window.transform.Find("FriendSearchButton").gameObject);
                FriendSearchExec search = null;
                Assert.True(FieldWorld.Run(() => (search = Object.FindObjectOfType<FriendSearchExec>()) != null
                    && search.GetComponentsInChildren<FriendSearchBar>().Any(b => b.gameObject.activeInHierarchy), 10f));
                FriendSearchBar bar = search.GetComponentsInChildren<FriendSearchBar>().Single(b => b.gameObject.activeInHierarchy);
                Assert.Equal(daveNo, bar.CharInfo.player_no);
                Assert.Equal("Dave", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);

                Player.Click(bar.gameObject);
                FriendProfileExec profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<FriendProfileExec>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Player.Click(profile.transform.Find("ApplyButton").gameObject);
                FriendInputExec input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<FriendInputExec>()) != null, 5f));
                input.transform.Find("Input").GetComponent<UIInput>().text = "hello";
                Player.Click(input.transform.Find("OkButton").gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null && dave.FriendAsks.Count == 1, 5f));
                Player.RunFrames(2);
                string said = sent.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_OK), said);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.FRIEND_OK));
                Assert.Equal(PlayerController.inst.playerStatus.charaNo, dave.FriendAsks[0]);

                // Dave's yes, which the server sends the asker
                FieldWorld.Server.Push(PacketType.PACKET_TYPE_FRIEND_ASK_KBN, so =>
                {
                    so.WriteInt((int)ServerApiResult.FREIND_LIST_ADD_SUCCESS); so.WriteInt(1); so.WriteInt(daveNo);
                });
                Assert.True(FieldWorld.Run(() => GameSystem.inst.friendDatas.IsFriend(daveNo), 5f));
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null, 5f));
            }
            finally
            {
                lock (dave.FriendAsks) dave.FriendAsks.Clear();
                GameSystem.inst.friendDatas.DeleteFriend(daveNo);
                FriendManager.m_inst.AllDelete();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}

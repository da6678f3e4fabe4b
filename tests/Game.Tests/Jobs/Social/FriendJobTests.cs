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
        // another player standing nearby), and back gives the friend menu again
        [Fact]
        public void FriendSearchListsThePlayersNearby()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MAP_NEAR_SESSION, PacketType.PACKET_TYPE_MAP_NEAR_SESSION, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteStdString("Dave", false); so.WriteShort(12); so.WriteByte(1); so.WriteInt(703); so.WriteByte(2);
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
                FriendSearchBar dave = search.GetComponentsInChildren<FriendSearchBar>().Single(b => b.gameObject.activeInHierarchy);
                Assert.Equal(703, dave.CharInfo.player_no);
                Assert.Equal("Dave", dave.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click(search.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => search == null && window.activeSelf, 5f));
            }
            finally
            {
                FriendManager.m_inst.AllDelete();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}

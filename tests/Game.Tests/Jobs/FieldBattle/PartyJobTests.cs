using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class PartyJobTests
    {
        // a character without a party opens the party window from the menu: it searches every channel's recruiting
        // parties and lists the open one the server sent (its comment marked with its channel, its leader); the one
        // locked by a password stays out of the list until the lock filter is chosen
        [Fact]
        public void PartyWindowListsTheRecruitingPartiesTheServerSent()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, (rq, so) =>
            {
                so.WriteByte(2);                       // two recruiting parties, the second one locked
                foreach (string password in new[] { string.Empty, "1234" })
                {
                    so.WriteByte(7);                   // its leader's seat
                    so.WriteByte(3);                   // members wanted
                    so.WriteShort(1);
                    so.WriteShort(100);                // levels
                    so.WriteInt(0);
                    so.WriteInt(99999);                // inspection
                    so.WriteByte(0);                   // no features
                    so.WriteStdString(password == string.Empty ? "Slimes at the lake" : "Members only", false);
                    so.WriteStdString(password, false);
                }
                so.WriteBool(true);
                so.WriteInt(42);
                so.WriteStdString("Bob", false);       // leaders
                so.WriteInt(43);
                so.WriteStdString("Carol", false);
                so.WriteByte(0);
                so.WriteByte(0);                       // seats (high byte)
                so.WriteInt(2);
                so.WriteInt(1);                        // channels
                so.WriteLongLong(500);
                so.WriteLongLong(501);                 // party nos
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                PartyRecruitingBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<PartyRecruitingBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.AcceptInfo.party_no != 0)) != null, 10f),
                    "no recruiting party listed");
                Assert.Equal("Slimes at the lake(ch2)", bar.transform.Find("m_CommentLabel").GetComponent<UILabel>().text);
                Assert.Equal("Bob", bar.transform.Find("m_LeaderNameLabel").GetComponent<UILabel>().text);
                Assert.Single(Object.FindObjectsOfType<PartyRecruitingBar>(), b => b.gameObject.activeInHierarchy);
            }
            finally
            {
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                FieldWorld.Leave();
            }
        }
    }
}

using System.Collections.Concurrent;
using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class PartyJobTests
    {
        // a character without a party opens the party window from the menu, makes a party (its default terms: 5 members wanted,
        // the default comment) and posts the recruitment: the server keeps it and lists it back as the character's own
        [Fact]
        public void PartyWindowPostsTheRecruitmentOfANewParty()
        {
            FieldWorld.Enter();
            try
            {
                PartyMenuWindow menu = Open();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("m_minInspectionInput").GetComponent<InputCheck>().text == "1"
                    && !menu.transform.Find("PartyCreate").gameObject.activeSelf, 5f), "the search did not show");
                Player.Click(menu.transform.Find("CreateButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("PartyCreate").gameObject.activeSelf, 5f), "the party making did not show");
                FieldWorld.Run(() => false, 0.1f);     // the next click comes in a later frame (the window takes one a frame)
                Player.Click(menu.transform.Find("PartyCreate/RecruitButton").gameObject);
                PartyJoinCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<PartyJoinCheckWindow>()) != null, 5f), "the terms were not shown");
                Player.Click(check.transform.Find("JoinButton").gameObject);

                OkWindowExec posted = null;
                Assert.True(FieldWorld.Run(() => (posted = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the recruitment was not posted");
                Assert.Equal("メンバーの募集を始めました。", posted.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                PartyAcceptInfo mine = PartyManager.inst.myPartyAcceptInfo.Value;
                Assert.Equal(("一緒に遊びましょう！", 5, "Alice"), (mine.comment, mine.amount, mine.leader_name));
                Assert.True(PartyManager.inst.recruitFlag);

                Player.Click(posted.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<PartyMenuWindow>() == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                FieldWorld.Leave();
            }
        }

        // the window searches every channel's recruiting parties and lists the open one of another player (its comment marked
        // with its channel, its leader; the one locked by a password stays out); choosing it shows its members, and joining it
        // asks the server, which knows no such party (its leader does not play here) and refuses: the refusal is shown
        [Fact]
        public void JoiningAListedPartyAsksTheServerAndShowsItsAnswer()
        {
            FieldWorld.Enter();
            OtherPlayersParties(1);
            var asked = new ConcurrentQueue<int>();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN, PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN, (rq, so) =>
            {
                asked.Enqueue((int)rq.ReadLongLong());
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(2);                        // its members: Bob (its leader) and Carol
                foreach ((int no, string name) in new[] { (42, "Bob"), (44, "Carol") })
                {
                    so.WriteInt(no);
                    so.WriteStdString(name, false);
                    so.WriteLongLong(0);
                    so.WriteInt(0);
                }
                so.WriteInt(12);
                so.WriteInt(9);                        // their levels
            });
            try
            {
                PartyRecruitingBar bar = null;
                Open();
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<PartyRecruitingBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.AcceptInfo.party_no != 0)) != null, 10f),
                    "no recruiting party listed");
                Assert.Equal("Slimes at the lake(ch2)", bar.transform.Find("m_CommentLabel").GetComponent<UILabel>().text);
                Assert.Equal("Bob", bar.transform.Find("m_LeaderNameLabel").GetComponent<UILabel>().text);
                Assert.Single(Object.FindObjectsOfType<PartyRecruitingBar>(), b => b.gameObject.activeInHierarchy);

                Player.Click(bar.gameObject);
                PartyJoinCheckWithMemberWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<PartyJoinCheckWithMemberWindow>()) != null
                    && check.GetComponentsInChildren<PartyJoinCheckMemberBar>().Length == 2, 5f), "the party's members were not shown");
                Assert.Equal(new[] { 500 }, asked.ToArray());
                Assert.Equal(new[] { "Bob", "Carol" }, check.GetComponentsInChildren<CharacterBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text));
                Player.Click(check.transform.Find("JoinButton").gameObject);

                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the server's answer was not shown");
                Assert.Equal("パーティに参加できませんでした。", refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<PartyMenuWindow>() == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                FieldWorld.Leave();
            }
        }

        // a party for levels above the character's refuses it before the server is asked
        [Fact]
        public void APartyForHigherLevelsRefusesTheCharacterWithoutAskingTheServer()
        {
            FieldWorld.Enter();
            OtherPlayersParties(50);
            int asked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL, PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL, (rq, so) => { asked++; so.WriteInt(0); });
            try
            {
                PartyRecruitingBar bar = null;
                Open();
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<PartyRecruitingBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.AcceptInfo.party_no != 0)) != null, 10f),
                    "no recruiting party listed");
                Player.Click(bar.gameObject);
                PartyJoinCheckWithMemberWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<PartyJoinCheckWithMemberWindow>()) != null, 5f), "the party was not shown");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(check.transform.Find("JoinButton").gameObject);

                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the refusal was not shown");
                Assert.Equal("レベルが条件に合いません。", refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => refusal == null && check.gameObject.activeSelf, 5f), "the party was not shown again");
                Assert.Equal(0, asked);
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                FieldWorld.Leave();
            }
        }

        static PartyMenuWindow Open()
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
            PartyMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PartyMenuWindow>()) != null, 5f), "no party window");
            return menu;
        }

        // the recruiting parties of other players, which the server lists: an open one for levels from minLevel up (Bob's,
        // party 500 on channel 2) and one locked by a password (Dave's)
        static void OtherPlayersParties(int minLevel)
        {
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, (rq, so) =>
            {
                so.WriteByte(2);
                foreach (string password in new[] { string.Empty, "1234" })
                {
                    so.WriteByte(7);                   // its leader's seat
                    so.WriteByte(3);                   // members wanted
                    so.WriteShort(minLevel);
                    so.WriteShort(100);                // levels
                    so.WriteInt(0);
                    so.WriteInt(99999);                // inspection
                    so.WriteByte(0);                   // any job
                    so.WriteStdString(password == string.Empty ? "Slimes at the lake" : "Members only", false);
                    so.WriteStdString(password, false);
                }
                so.WriteBool(true);
                so.WriteInt(42);
                so.WriteStdString("Bob", false);       // leaders
                so.WriteInt(43);
                so.WriteStdString("Dave", false);
                so.WriteByte(0);
                so.WriteByte(0);                       // seats (high byte)
                so.WriteInt(2);
                so.WriteInt(1);                        // channels
                so.WriteLongLong(500);
                so.WriteLongLong(501);                 // party nos
            });
        }
    }
}

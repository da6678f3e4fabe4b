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

        // the window searches every channel's recruiting parties and lists the open one of another player (Boris, on channel 2:
        // its comment marked with its channel, its leader; Dana's, locked by a password, stays out); choosing it shows its
        // members as the server keeps them (Boris and Cleo), and joining it makes the character a member on the server: the
        // code says so and reads the party back, three members, with who plays now and where (Alice and Boris on their
        // channels; Cleo, whom no client plays, logged out), and Boris's client is told she joined; the party button then opens the
        // party's window, which lists them so (and a bar to invite another), and its close gives the field back
        [Fact]
        public void JoiningAListedPartyMakesTheCharacterAMember()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.PartyRecruit = null;                 // the character recruits for no party of its own
            using var bob = new OtherPlayer("Boris", 30, 2);
            using var dave = new OtherPlayer("Dana", 30);
            OtherPlayersParties(bob, dave, 1);
            // Cleo joined Boris's party before (on no client here: the server's state)
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_party_carol"));
            int carolNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Cleo", Level = 9 }, 4, out carolNo);
            GameServer.Character carol = FieldWorld.Server.Accounts.FindCharacter(carolNo);
            bob.Character.PartyLeader = bob.Character;
            carol.PartyLeader = bob.Character;
            try
            {
                PartyRecruitingBar bar = null;
                Open();
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<PartyRecruitingBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.AcceptInfo.party_no != 0)) != null, 10f),
                    "no recruiting party listed");
                Assert.Equal("Slimes at the lake(ch2)", bar.transform.Find("m_CommentLabel").GetComponent<UILabel>().text);
                Assert.Equal("Boris", bar.transform.Find("m_LeaderNameLabel").GetComponent<UILabel>().text);
                Assert.Single(Object.FindObjectsOfType<PartyRecruitingBar>(), b => b.gameObject.activeInHierarchy);

                Player.Click(bar.gameObject);
                PartyJoinCheckWithMemberWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<PartyJoinCheckWithMemberWindow>()) != null
                    && check.GetComponentsInChildren<PartyJoinCheckMemberBar>().Length == 2, 5f), "the party's members were not shown");
                Assert.Equal(new[] { "Boris", "Cleo" }, check.GetComponentsInChildren<CharacterBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text));
                Player.Click(check.transform.Find("JoinButton").gameObject);

                OkWindowExec joined = null;
                Assert.True(FieldWorld.Run(() => (joined = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the server's answer was not shown");
                Assert.Equal(bob.Character, alice.PartyLeader);
                Assert.True(FieldWorld.Run(() => Told(bob) == "notify_party_join Alice", 5f), "Boris was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_WHETHOR), "Boris"), joined.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.PO_PARTY_JOIN_WHETHOR));
                Assert.True(FieldWorld.Run(() => PartyManager.inst.memberInfoS.Length == 3, 5f), "the party was not read back");
                Assert.Equal(new[] { ("Alice", true, 1), ("Boris", true, 2), ("Cleo", false, 0) },
                    PartyManager.inst.memberInfoS.Select(m => (m.name, m.logined, m.login_channel)).OrderBy(m => m.name));
                Player.Click(joined.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<PartyMenuWindow>() == null && UIManager.MainUIVisible, 5f), "the field was not given back");

                // the party button now opens the party's window: its members, who plays now on which channel, who is logged out
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                PartyInfoWindow info = null;
                PartyMemberInfoBar[] members = null;
                Assert.True(FieldWorld.Run(() => (info = Object.FindObjectOfType<PartyInfoWindow>()) != null
                    && (members = info.GetComponentsInChildren<PartyMemberInfoBar>()).Length == 4, 5f), "the party's members were not shown");
                System.Func<PartyMemberInfoBar, string, UILabel> label = (b, name) => b.transform.Find(name).GetComponent<UILabel>();
                Assert.Equal(new[] { ("Alice", "ch1"), ("Boris", "ch2"), ("Cleo", "ログアウト中"), ("招待する", null) },
                    members.Select(b => (label(b, "NameLabel").text, label(b, "LoginLabel").enabled ? label(b, "LoginLabel").text : null)));
                FieldWorld.Tap(info.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => info == null && UIManager.MainUIVisible, 5f), "the party's window did not give the field back");
            }
            finally
            {
                alice.PartyLeader = null;
                bob.Character.PartyRecruit = dave.Character.PartyRecruit = null;   // they log out
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                PartyManager.inst.MyPartyInfoReset();
                FieldWorld.Leave();
            }
        }

        // a party for levels above the character's refuses it before the server is asked: the character joins no party; the
        // party's back button gives the list back
        [Fact]
        public void APartyForHigherLevelsRefusesTheCharacterWithoutAskingTheServer()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.PartyRecruit = null;
            using var bob = new OtherPlayer("Bruno", 60, 2);
            using var dave = new OtherPlayer("Daria", 60);
            OtherPlayersParties(bob, dave, 50);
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
                Assert.Null(alice.PartyLeader);
                FieldWorld.Tap(check.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => check == null && Object.FindObjectOfType<PartyMenuWindow>().gameObject.activeSelf, 5f), "the list was not given back");
            }
            finally
            {
                bob.Character.PartyRecruit = dave.Character.PartyRecruit = null;   // they log out
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                FieldWorld.Leave();
            }
        }

        // another player (Pim, on her own client, in no party) invites the character into her party: the HUD tells of it, the
        // apply window lists it and its bar shows the party (Pim, its leader to be); the character's yes makes it a member on the
        // server, the code says so, and Pim's client is told the yes and that the character joined; then the character invites her
        // friend Quo (online) from the party window: Quo's client is told (the party: Pim's), his yes makes him a member, which the
        // character is told (Quoがパーティに加入しました。), and the party window lists the three
        [Fact]
        public void PartyInvitationsAnsweredYesMakeMembers()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var pim = new OtherPlayer("Pim", 22);
            using var quo = new OtherPlayer("Quo", 24);
            pim.Character.Job = 1;                     // made by the game's creation, she has her first job
            alice.Friends.Add(quo.Character.No);       // friends made before (the server's state)
            quo.Character.Friends.Add(alice.No);
            try
            {
                Social.FriendJobTests.NoticesEnded();
                pim.Send(new PartyInviteAskRequest(alice.No, "join us"));
                ApplyMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the invitation was not told");
                Assert.Equal("パーティへの招待が届いています。\nフレンドメニューから確認してください。", told.GetComponentInChildren<UnityEngine.UI.Text>().text);
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.APPLY);
                FriendApplyPlayerBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = window.GetComponentsInChildren<FriendApplyPlayerBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy)) != null
                    && ConnectingDialogBase.Inst == null, 10f), "the invitation was not listed");
                Assert.Equal("Pim", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);

                Player.Click(bar.gameObject);
                PartyPromptWithMemberWindow prompt = null;
                Assert.True(FieldWorld.Run(() => (prompt = Object.FindObjectOfType<PartyPromptWithMemberWindow>()) != null && ConnectingDialogBase.Inst == null, 5f), "the invitation was not shown");
                System.Func<string, string> text = name => prompt.transform.Find(name).GetComponent<UILabel>().text;
                Assert.Equal(("Pimさんからパーティに招待されました。\n参加しますか？", "join us", "メンバー 1/6"), (text("Label"), text("MessageLabel"), text("RightTitleLabel")));
                Player.RunFrames(2);
                Player.Click(prompt.transform.Find("Yes").gameObject);
                OkWindowExec joined = null;
                Assert.True(FieldWorld.Run(() => (joined = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the answer was not shown");
                Assert.Equal("パーティに参加しました。", joined.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(pim.Character, alice.PartyLeader);
                BinaryInputStream answer = pim.Received(PacketType.PACKET_TYPE_PARTY_INVITE_ASK_KBN);
                Assert.Equal(((int)ServerApiResult.FREIND_LIST_ADD_SUCCESS, 1, alice.No), (answer.ReadInt(), answer.ReadInt(), answer.ReadInt()));
                Assert.True(FieldWorld.Run(() => Told(pim) == "notify_party_join Alice", 5f), "Pim was not told who joined");
                Player.Click(joined.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => joined == null && window.activeSelf, 5f), "the apply window was not given back");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the field was not given back");

                // the party window's bar to invite opens the list of the online friends not in the party (Quo); its close gives
                // the party window back, and a second tap invites Quo
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                PartyInfoWindow info = null;
                System.Func<Component, string, string> label = (o, name) => o.transform.Find(name).GetComponent<UILabel>().text;
                System.Func<GameObject> inviteBar = () => info.GetComponentsInChildren<PartyMemberInfoBar>().Single(b => label(b, "NameLabel") == "招待する").gameObject;
                Assert.True(FieldWorld.Run(() => (info = Object.FindObjectOfType<PartyInfoWindow>()) != null && info.GetComponentsInChildren<PartyMemberInfoBar>().Length == 3, 5f), "the party was not shown");
                PartyInviteWindow invite = null;
                PartyInviteBar friend = null;
                System.Func<bool> listed = () => (invite = Object.FindObjectOfType<PartyInviteWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (friend = invite.GetComponentInChildren<PartyInviteBar>()) != null;
                FieldWorld.Tap(inviteBar());
                Assert.True(FieldWorld.Run(listed, 10f), "no friend to invite listed");
                Assert.Equal(("パーティに招待", "招待するフレンドを選んでください。", "フレンド数:1/" + FriendManager.FRIEND_MEMBER_MAX, "閉じる", "Quo", "24"),
                    (label(invite, "TitleLabel"), label(invite, "MessageLabel"), label(invite, "FriendCountLabel"), label(invite, "CloseButton/Label"), label(friend, "NameLabel"), label(friend, "LevelLabel")));
                FieldWorld.Tap(invite.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => invite == null && info.gameObject.activeSelf, 5f), "the party window was not given back");
                FieldWorld.Tap(inviteBar());
                Assert.True(FieldWorld.Run(listed, 10f), "no friend to invite listed");
                FieldWorld.Tap(friend.gameObject);
                FriendInputExec input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<FriendInputExec>()) != null, 5f), "no invitation's message");
                input.transform.Find("Input").GetComponent<UIInput>().text = "come along";
                Player.Click(input.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => quo.Received(PacketType.PACKET_TYPE_PARTY_INVITE_PROMPT_KBN) != null, 5f), "Quo was not invited");
                BinaryInputStream invited = quo.Received(PacketType.PACKET_TYPE_PARTY_INVITE_PROMPT_KBN);
                Assert.Equal((alice.No, "Alice", "come along", pim.Character.No), (invited.ReadInt(), invited.ReadStdString(false), invited.ReadStdString(false), invited.ReadLongLong()));
                quo.Send(new PartyInviteAnswerRequest(alice.No, true));
                Assert.True(FieldWorld.Run(() => quo.Character.PartyLeader == pim.Character, 5f), "Quo did not join");
                Assert.True(FieldWorld.Run(() => Told("Quoがパーティに加入しました。"), 5f), "the character was not told who joined");
                OkWindowExec sent = Object.FindObjectOfType<OkWindowExec>();
                Assert.Equal("申請を送りました。\n承認されるまでお待ちください。", sent.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && invite == null && info == null && UIManager.MainUIVisible, 5f), "the field was not given back");
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                Assert.True(FieldWorld.Run(() => (info = Object.FindObjectOfType<PartyInfoWindow>()) != null && info.GetComponentsInChildren<PartyMemberInfoBar>().Length == 4, 5f), "the party was not shown");
                Assert.Equal(new[] { "Alice", "Pim", "Quo", "招待する" }, info.GetComponentsInChildren<PartyMemberInfoBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text));
            }
            finally
            {
                alice.PartyLeader = null;
                alice.PartyInvites.Clear();
                alice.Friends.Clear();
                FriendManager.m_inst.AllDelete();
                FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Party).Clear();
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyInfoAllDelete();
                PartyManager.inst.MyPartyInfoReset();
                FieldWorld.Leave();
            }
        }

        // the character, in no party, invites its online friend Vex from his profile (the friend list's bar, 申請, a message, OK);
        // Vex's yes on his client makes the two a party, the character its leader: the screen tells Vexがパーティに加入しました。
        // and the party button then opens the party's window, which lists the two (no field change in between)
        [Fact]
        public void AnInviterInNoPartyIsAPartyOnceTheInvitationIsTaken()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var vex = new OtherPlayer("Vex", 23);
            alice.Friends.Add(vex.Character.No);       // friends made before (the server's state)
            vex.Character.Friends.Add(alice.No);
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy) && ConnectingDialogBase.Inst == null, 10f), "the friend was not listed");
                Player.RunFrames(2);
                Player.Click(window.GetComponentsInChildren<FriendBar>().Single(b => b.gameObject.activeInHierarchy).gameObject);
                FriendProfileExec profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<FriendProfileExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no profile");
                Player.RunFrames(2);
                Player.Click(profile.transform.Find("ApplyButton").gameObject);
                FriendInputExec input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<FriendInputExec>()) != null, 5f), "no invitation's message");
                Assert.Subset(input.GetComponentsInChildren<UILabel>().Select(l => l.text).ToHashSet(), new System.Collections.Generic.HashSet<string> { "パーティに招待", "Vexさんをパーティに招待しますか？" });
                input.transform.Find("Input").GetComponent<UIInput>().text = "come along";
                Player.Click(input.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => vex.Received(PacketType.PACKET_TYPE_PARTY_INVITE_PROMPT_KBN) != null, 5f), "Vex was not invited");
                vex.Send(new PartyInviteAnswerRequest(alice.No, true));
                Assert.True(FieldWorld.Run(() => Told("Vexがパーティに加入しました。"), 5f), "the character was not told who joined");
                OkWindowExec sent = Object.FindObjectOfType<OkWindowExec>();
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && profile == null && UIManager.MainUIVisible, 5f), "the field was not given back");
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                PartyInfoWindow info = null;
                Assert.True(FieldWorld.Run(() => (info = Object.FindObjectOfType<PartyInfoWindow>()) != null && info.GetComponentsInChildren<PartyMemberInfoBar>().Length == 3, 5f), "the party was not shown");
                Assert.Equal(new[] { "Alice", "Vex", "招待する" }, info.GetComponentsInChildren<PartyMemberInfoBar>().Select(b => Label(b, "NameLabel")));
            }
            finally
            {
                alice.PartyLeader = vex.Character.PartyLeader = null;
                alice.Friends.Clear();
                FriendManager.m_inst.AllDelete();
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyInfoAllDelete();
                PartyManager.inst.MyPartyInfoReset();
                FieldWorld.Leave();
            }
        }

        // a member of a party of three (Rin's, with Sol) leaves it from the party window: 抜ける asks パーティから抜けますか？, the yes
        // tells パーティから抜けました。 and the server keeps the character in none; Rin and Sol stay a party and are told on their
        // clients, Sol's party reads the two; the party button then opens the search
        [Fact]
        public void AMemberWhoLeavesLeavesTheOthersAParty()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var rin = new OtherPlayer("Rin", 20);
            using var sol = new OtherPlayer("Sol", 21);
            rin.Character.PartyLeader = sol.Character.PartyLeader = alice.PartyLeader = rin.Character;   // made before (the server's state)
            try
            {
                PartyInfoWindow info = OpenParty(3);
                YesNoExec question = Leave(info, "抜ける");
                Assert.Equal(("パーティから抜ける", "パーティから抜けますか？\nほかのメンバーはパーティに残ります。"), (Label(question, "TitleLabel"), Label(question, "MessageLabel")));
                Player.Click(question.transform.Find("Yes").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the leave was not told");
                Assert.Equal(("パーティから抜ける", "パーティから抜けました。"), (Label(told, "TitleLabel"), Label(told, "MessageLabel")));
                Assert.Null(alice.PartyLeader);
                Assert.True(FieldWorld.Run(() => Told(rin) == "notify_party_leave Alice" && Told(sol) == "notify_party_leave Alice", 5f), "Rin and Sol were not told");
                sol.Send(new PartyInfoRequest(true));
                Assert.True(FieldWorld.Run(() => sol.Received(PacketType.PARTY_INFO) != null, 5f), "Sol's party was not read");
                var party = new PartyInfoResponse();
                party.ReadResponse(sol.Received(PacketType.PARTY_INFO));
                Assert.Equal(new[] { "Rin", "Sol" }, party.memberInfoS.Select(m => m.name));
                Assert.Equal("Rin", party.leaderInfo.name);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => info == null && UIManager.MainUIVisible, 5f), "the field was not given back");
                Open();
            }
            finally
            {
                alice.PartyLeader = rin.Character.PartyLeader = sol.Character.PartyLeader = null;
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyMenuAllDelete();
                PartyManager.inst.MyPartyInfoReset();
                FieldWorld.Leave();
            }
        }

        // the leader of a party of two (Tam, the character its member) leaves it on his client: the character is told
        // (Tamがパーティから抜けました。) and is left alone in the party, leading it, which its window lists with 解散; its leave asks
        // パーティを解散しますか？, tells パーティを解散しました。 and ends the party
        [Fact]
        public void ALoneMembersLeaveEndsTheParty()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var tam = new OtherPlayer("Tam", 20);
            tam.Character.PartyLeader = alice.PartyLeader = tam.Character;   // made before (the server's state)
            try
            {
                PartyManager.inst.GetPartyInfoExec();  // the party as the character's client read it at its field's login
                Assert.True(FieldWorld.Run(() => PartyManager.inst.memberInfoS.Length == 2, 5f), "the party was not read");
                tam.Send(new PartyLeaveRequest());
                Assert.True(FieldWorld.Run(() => Told("Tamがパーティから抜けました。"), 5f), "the leave was not told");
                Assert.Equal(alice, alice.PartyLeader);
                Assert.Null(tam.Character.PartyLeader);
                PartyInfoWindow info = OpenParty(1);
                YesNoExec question = Leave(info, "解散");
                Assert.Equal(("パーティの解散", "パーティを解散しますか？"), (Label(question, "TitleLabel"), Label(question, "MessageLabel")));
                Player.Click(question.transform.Find("Yes").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the end was not told");
                Assert.Equal(("パーティの解散", "パーティを解散しました。"), (Label(told, "TitleLabel"), Label(told, "MessageLabel")));
                Assert.Null(alice.PartyLeader);
                Assert.Empty(PartyManager.inst.memberInfoS);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => info == null && UIManager.MainUIVisible, 5f), "the field was not given back");
            }
            finally
            {
                alice.PartyLeader = tam.Character.PartyLeader = null;
                if (PartyWindowManager.m_inst != null) PartyWindowManager.m_inst.PartyInfoAllDelete();
                PartyManager.inst.MyPartyInfoReset();
                FieldWorld.Leave();
            }
        }

        // the party window of a character whose client knows its party (read now as at a field's login), once it lists the
        // members (and the bar to invite another)
        internal static PartyInfoWindow OpenParty(int members)
        {
            if (!PartyManager.inst.leaderInfo.HasValue)
            {
                PartyManager.inst.GetPartyInfoExec();
                Assert.True(FieldWorld.Run(() => PartyManager.inst.memberInfoS.Length == members, 5f), "the party was not read");
            }
            FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
            PartyInfoWindow info = null;
            Assert.True(FieldWorld.Run(() => (info = Object.FindObjectOfType<PartyInfoWindow>()) != null
                && info.GetComponentsInChildren<PartyMemberInfoBar>().Length == members + 1 && ConnectingDialogBase.Inst == null, 5f), "the party was not shown");
            return info;
        }

        // the party window's leave button (its label read), tapped: the question it asks
        internal static YesNoExec Leave(PartyInfoWindow info, string button)
        {
            Assert.Equal(button, Label(info, "MemberList/SecedeButton/Label"));
            FieldWorld.Tap(info.transform.Find("MemberList/SecedeButton").gameObject);
            YesNoExec question = null;
            Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no question");
            Player.RunFrames(2);
            return question;
        }

        static string Label(Component window, string name)
        {
            return window.transform.Find(name).GetComponent<UILabel>().text;
        }

        // a text the screen's inform window shows
        static bool Told(string text)
        {
            return Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == text && t.GetComponentInParent<UGUI.InformTextWindow>() != null);
        }

        // the last system chat line (its kind and name) the server sent another player's client
        static string Told(OtherPlayer player)
        {
            BinaryInputStream command = player.Received(PacketType.PACKET_TYPE_COMMAND);
            return command != null && command.ReadStdString(false) == "syschatlog" ? command.ReadStdString(true) : null;
        }

        static PartyMenuWindow Open()
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
            PartyMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PartyMenuWindow>()) != null, 5f), "no party window");
            return menu;
        }

        // other players post their parties' recruitments on their clients: an open one for levels from minLevel up (Boris's, on
        // channel 2) and one locked by a password (Dana's)
        static void OtherPlayersParties(OtherPlayer bob, OtherPlayer dave, int minLevel)
        {
            bob.Send(new PartyChangeAcceptAllChannelRequest(true, 3, minLevel, 100, "Slimes at the lake", string.Empty, 0, 99999, 0, new int[0]));
            dave.Send(new PartyChangeAcceptAllChannelRequest(true, 3, minLevel, 100, "Members only", "1234", 0, 99999, 0, new int[0]));
            Assert.True(FieldWorld.Run(() => bob.Character.PartyRecruit != null && dave.Character.PartyRecruit != null, 5f), "the recruitments were not posted");
        }
    }
}

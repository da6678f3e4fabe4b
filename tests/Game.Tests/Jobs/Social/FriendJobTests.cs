using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class FriendJobTests
    {
        // the friend menu lists the friends the server keeps: Bea, who plays now (her own client, on channel 1), and Cole, who
        // does not; the friendships were made before (each one's yes, on no client here: the server's state)
        [Fact]
        public void FriendListOpensFromTheMenuListingTheFriendsTheServerKeeps()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_friend_cole"));
            int coleNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Cole", Level = 25 }, 4, out coleNo);
            GameServer.Character cole = FieldWorld.Server.Accounts.FindCharacter(coleNo);
            using var bea = new OtherPlayer("Bea", 20);
            foreach (GameServer.Character friend in new[] { bea.Character, cole })
            {
                alice.Friends.Add(friend.No);
                friend.Friends.Add(alice.No);
            }
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                UILabel count = window.transform.Find("FriendCountLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => count.text.EndsWith("  2/" + FriendManager.FRIEND_MEMBER_MAX), 10f));
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy), 5f));
                System.Func<string, FriendBar> bar = name => window.GetComponentsInChildren<FriendBar>().First(b => b.gameObject.activeInHierarchy && b.transform.Find("m_NameLabel").GetComponent<UILabel>().text == name);
                Assert.Equal("ch1", bar("Bea").transform.Find("m_OnlineLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.INPUT_PANEL_OFFLINE), bar("Cole").transform.Find("m_OnlineLabel").GetComponent<UILabel>().text);
                Assert.Equal("25", bar("Cole").transform.Find("m_LevelLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                alice.Friends.Clear();
                FriendManager.m_inst.AllDelete();
                FieldWorld.Leave();
            }
        }

        // the friend menu's search button lists the players near the player (Dave, who plays on his own client in the same
        // field); Dave's profile, apply, a message and OK send the request: the server keeps it for Dave, whose client is told,
        // and the code says it was sent; Dave's yes on his client makes the two friends on the server, the player's client is
        // told, and the friend list then holds Dave
        [Fact]
        public void FriendSearchListsThePlayersNearbyAndAsksOneForFriendship()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var dave = new OtherPlayer("Dave", 12);
            int daveNo = dave.Character.No;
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
                Assert.Equal("メッセージを入力", input.transform.Find("Input/Label").GetComponent<UILabel>().text);
                input.transform.Find("Input").GetComponent<UIInput>().text = "hello";
                Player.Click(input.transform.Find("OkButton").gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null && dave.Received(PacketType.PACKET_TYPE_FRIEND_PROMPT_KBN) != null, 5f));
                Player.RunFrames(2);
                string said = sent.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND) + "\n" + StringTable.GetStringTable(StringTable.TableData.FRIEND_OK), said);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.FRIEND_OK));
                Assert.Equal(alice.No, Assert.Single(dave.Character.FriendAsks));
                BinaryInputStream prompt = dave.Received(PacketType.PACKET_TYPE_FRIEND_PROMPT_KBN);
                Assert.Equal((alice.No, "Alice", "hello"), (prompt.ReadInt(), prompt.ReadStdString(false), prompt.ReadStdString(false)));

                // Dave's yes, on his client
                dave.Send(new FrinedAnswerRequest(alice.No, true));
                Assert.True(FieldWorld.Run(() => GameSystem.inst.friendDatas.IsFriend(daveNo), 5f));
                Assert.Equal((daveNo, alice.No), (Assert.Single(alice.Friends), Assert.Single(dave.Character.Friends)));
                Assert.Empty(dave.Character.FriendAsks);
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null, 5f));

                FriendManager.m_inst.AllDelete();
                window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy), 10f));
                FriendBar friend = Assert.Single(window.GetComponentsInChildren<FriendBar>(), b => b.gameObject.activeInHierarchy);
                Assert.Equal(("Dave", "ch1"), (friend.transform.Find("m_NameLabel").GetComponent<UILabel>().text, friend.transform.Find("m_OnlineLabel").GetComponent<UILabel>().text));
            }
            finally
            {
                alice.Friends.Clear();
                GameSystem.inst.friendDatas.DeleteFriend(daveNo);
                FriendManager.m_inst.AllDelete();
                FieldWorld.Leave();
            }
        }

        // two players ask for friendship on their own clients (Quin and Rory, in the field); the community menu's 申請 lists both
        // asks, a bar opens the answer window: yes to Quin makes the two friends on the server, no to Rory leaves none; the list
        // is then empty and its close gives the field back
        [Fact]
        public void FriendAsksAreListedAndAnsweredYesOrNoFromTheApplyWindow()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var gus = new OtherPlayer("Quin", 14);
            using var hal = new OtherPlayer("Rory", 16);
            gus.Character.Job = hal.Character.Job = 1;     // made by the game's creation, each has its first job
            try
            {
                // their asks, on their clients
                NoticesEnded();
                gus.Send(new FrinedAskRequest(alice.No, "hi from quin"));
                hal.Send(new FrinedAskRequest(alice.No, "hi from rory"));
                Assert.True(FieldWorld.Run(() => FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Count == 2, 10f));
                ApplyMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the asks were not told");
                Assert.Equal("フレンド申請が届いています。\nフレンドメニューから確認してください。", told.GetComponentInChildren<UnityEngine.UI.Text>().text);
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.APPLY);
                System.Func<string, FriendApplyPlayerBar> bar = name => window.GetComponentsInChildren<FriendApplyPlayerBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.transform.Find("NameLabel").GetComponent<UILabel>().text == name);
                Assert.True(FieldWorld.Run(() => bar("Quin") != null && bar("Rory") != null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal("14", bar("Quin").transform.Find("LevelLabel").GetComponent<UILabel>().text);

                Player.Click(bar("Quin").gameObject);
                FriendPromptExec prompt = null;
                Assert.True(FieldWorld.Run(() => (prompt = Object.FindObjectOfType<FriendPromptExec>()) != null, 5f));
                Assert.Equal("hi from quin", prompt.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(("フレンド申請", "Quinさんからフレンド申請が届いています。\nフレンドになりますか？"),
                    (prompt.transform.Find("TitleLabel").GetComponent<UILabel>().text, prompt.transform.Find("Label").GetComponent<UILabel>().text));
                Player.RunFrames(2);
                Player.Click(prompt.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => prompt == null && window.activeSelf && bar("Quin") == null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal((gus.Character.No, alice.No), (Assert.Single(alice.Friends), Assert.Single(gus.Character.Friends)));
                Assert.True(GameSystem.inst.friendDatas.IsFriend(gus.Character.No));

                Player.Click(bar("Rory").gameObject);
                Assert.True(FieldWorld.Run(() => (prompt = Object.FindObjectOfType<FriendPromptExec>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(prompt.transform.Find("No").gameObject);
                Assert.True(FieldWorld.Run(() => prompt == null && window.activeSelf && bar("Rory") == null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Empty(hal.Character.Friends);
                Assert.Empty(alice.FriendAsks);
                Assert.Single(alice.Friends);

                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                alice.Friends.Clear();
                alice.FriendAsks.Clear();
                GameSystem.inst.friendDatas.DeleteFriend(gus.Character.No);
                FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Friend).Clear();
                FieldWorld.Leave();
            }
        }

        // the friend menu's bar of a friend (Ivy, friends made before: the server's state) opens her profile, with her 戦闘力 (ATK
        // 12~12 of her STR, DEF 9 of her VIT); its remove and yes there end the friendship on the server for both, and the code says so
        [Fact]
        public void FriendRemovedFromTheProfileIsNoFriendOnTheServer()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_friend_ivy"));
            int ivyNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Ivy", Level = 18, Str = 12, Vit = 9 }, 4, out ivyNo);
            GameServer.Character ivy = FieldWorld.Server.Accounts.FindCharacter(ivyNo);
            alice.Friends.Add(ivyNo);
            ivy.Friends.Add(alice.No);
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy) && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Player.Click(window.GetComponentsInChildren<FriendBar>().Single(b => b.gameObject.activeInHierarchy).gameObject);
                FriendProfileExec profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<FriendProfileExec>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Assert.Equal("33", profile.transform.Find("InspectionLabel").GetComponent<UILabel>().text);
                Player.Click(profile.transform.Find("RemoveButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);
                OkWindowExec removed = null;
                Assert.True(FieldWorld.Run(() => (removed = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.STD_ui_friendProfile_removeBodySuccessful), "Ivy"),
                    removed.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Empty(alice.Friends);
                Assert.Empty(ivy.Friends);
                Assert.False(GameSystem.inst.friendDatas.IsFriend(ivyNo));
                Player.Click(removed.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => removed == null && profile == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                alice.Friends.Clear();
                GameSystem.inst.friendDatas.DeleteFriend(ivyNo);
                FriendManager.m_inst.AllDelete();
                FieldWorld.Leave();
            }
        }

        // the HUD's notices of the steps before have ended: a notice is not told while one of its kind shows
        internal static void NoticesEnded()
        {
            float quiet = Time.time;
            Assert.True(FieldWorld.Run(() =>
            {
                if (Object.FindObjectOfType<ApplyMessage>() != null) quiet = Time.time;
                return Time.time - quiet > 1f;
            }, 30f), "the notices did not end");
        }
    }
}

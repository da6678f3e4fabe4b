using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class VoiceChatJobTests
    {
        // Alice leads a party: the party window posts her recruitment and reads the party back, whose saved receiving setting
        // (on) starts the voice chat: the voice button shows, grey while the Photon cloud is not reachable; its window
        // turns receiving off, which ends the voice chat, and on again; her leave (抜ける) ends it and the button goes
        [Fact]
        public void APartyShowsTheVoiceButtonAndItsWindowTurnsReceivingOff()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            // Nell joined her party before (the server's state)
            using var nell = new OtherPlayer("Nell", 20);
            alice.PartyLeader = nell.Character.PartyLeader = alice;
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.PARTY);
                PartyMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PartyMenuWindow>()) != null, 5f), "no party window");
                FieldWorld.Tap(menu.transform.Find("CreateButton").gameObject);
                FieldWorld.Tap(menu.transform.Find("PartyCreate/RecruitButton").gameObject);
                PartyJoinCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<PartyJoinCheckWindow>()) != null, 5f), "the terms were not shown");
                FieldWorld.Tap(check.transform.Find("JoinButton").gameObject);
                OkWindowExec posted = null;
                Assert.True(FieldWorld.Run(() => (posted = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the recruitment was not posted");
                Assert.True(FieldWorld.Run(() => PartyManager.inst.memberInfoS.Length == 2, 5f), "the party was not read back");
                FieldWorld.Tap(posted.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<PartyMenuWindow>() == null && UIManager.MainUIVisible, 5f), "the field was not given back");
                Assert.NotNull(VoiceChatManager.Instance);
                Assert.False(VoiceChatManager.Instance.IsConnected);
                GameObject button = Object.FindObjectOfType<UGUI.VoiceChatStatus>().transform.Find("Button").gameObject;
                Assert.True(button.activeInHierarchy);
                Assert.Equal(Color.gray, button.GetComponent<Image>().color);     // not connected

                Player.Click(button);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<VoiceChatWindow>() != null, 5f));
                GameObject window = Object.FindObjectOfType<VoiceChatWindow>().gameObject;
                FieldWorld.Tap(window.transform.Find("ReceiveOnOffButton").gameObject);
                Assert.True(SceneManager.inst.voiceChatConfig.isMuteVoiceChat);
                Assert.Null(VoiceChatManager.Instance);
                FieldWorld.Tap(window.transform.Find("ReceiveOnOffButton").gameObject);
                Assert.NotNull(VoiceChatManager.Instance);
                FieldWorld.Tap(window.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));

                PartyInfoWindow info = FieldBattle.PartyJobTests.OpenParty(2);
                YesNoExec question = FieldBattle.PartyJobTests.Leave(info, "抜ける");
                Player.Click(question.transform.Find("Yes").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the leave was not told");
                Assert.Equal("パーティから抜けました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => info == null && UIManager.MainUIVisible, 5f));
                Assert.Null(VoiceChatManager.Instance);
                Assert.False(button.activeInHierarchy);
            }
            finally
            {
                alice.PartyLeader = nell.Character.PartyLeader = null;
                SceneManager.inst.voiceChatConfig.isMuteVoiceChat = false;
                SceneManager.inst.voiceChatConfig.Save();
                if (PartyWindowManager.m_inst != null) { PartyWindowManager.m_inst.PartyMenuAllDelete(); PartyWindowManager.m_inst.PartyInfoAllDelete(); }
                PartyManager.inst.MyPartyInfoReset();
                foreach (var w in Object.FindObjectsOfType<VoiceChatWindow>()) Object.Destroy(w.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class PushNotifyJobTests
    {
        // push notices reach iOS and Google Play devices only (GameSystemBase.IsEnablePushNotifications): on this Windows
        // player the friend menu hides its notification button
        [Fact]
        public void FriendMenuShowsNoNotificationButtonOnThisPlatform()
        {
            FieldWorld.Enter();
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                UILabel count = menu.transform.Find("FriendCountLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => count.text.EndsWith(" 0/" + FriendManager.FRIEND_MEMBER_MAX), 10f));
                Assert.False(GameSystemBase.IsEnablePushNotifications);
                Assert.False(menu.transform.Find("NotificationsButton").gameObject.activeSelf);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                FriendManager.m_inst.AllDelete();
                FieldWorld.Leave();
            }
        }

        // the notice window that button opens on a phone (FriendMenuExec's NotificationsButton: a WindowController's main
        // window): the friends who are not online, the one picked named in the confirmation with the text typed; sent, the
        // server's answer ends it with the result window's OK
        [Fact]
        public void PushNoticeWindowSendsToTheOfflineFriendPicked()
        {
            FieldWorld.Enter();
            // Alice's friends (made before, their yeses on no client here: the server's state): Bram, who does not play now,
            // and Cara, who plays on her own client
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_push_bram"));
            int bramNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Bram", Level = 20 }, 4, out bramNo);
            using var cara = new OtherPlayer("Cara", 25);
            foreach (GameServer.Character friend in new[] { FieldWorld.Server.Accounts.FindCharacter(bramNo), cara.Character })
            {
                alice.Friends.Add(friend.No);
                friend.Friends.Add(alice.No);
            }
            GameConstants.WindowResult? result = null;
            try
            {
                var controller = new FriendPushNotifications.WindowController();
                controller.Initialize(res => result = res);
                controller.CreateMainWindow();
                FriendPushNotifications.MainWindow window = Object.FindObjectOfType<FriendPushNotifications.MainWindow>();
                System.Func<FriendPushNotifications.FriendBar[]> bars = () => window.GetComponentsInChildren<FriendPushNotifications.FriendBar>().Where(b => b.MetaData != null).ToArray();
                Assert.True(FieldWorld.Run(() => bars().Length > 0, 10f));
                Assert.Equal(new[] { "Bram" }, bars().Select(b => ((FriendPushNotifications.FriendBar.BarMetaData)b.MetaData).name));

                Player.Click(bars()[0].gameObject);
                window.transform.Find("TextInput").GetComponent<UIInput>().text = "come to the gate";
                Player.Click(window.transform.Find("SendButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<FriendPushNotifications.ConfirmationWindow>() != null, 5f));
                var confirmation = Object.FindObjectOfType<FriendPushNotifications.ConfirmationWindow>();
                Assert.Equal("Bram\n", confirmation.transform.Find("NamesLabel").GetComponent<UILabel>().text);
                Assert.Equal("come to the gate", confirmation.transform.Find("InputTextLabel").GetComponent<UILabel>().text);
                Player.Click(confirmation.transform.Find("TransmissionButton").gameObject);

                // the server's answer: the result window, whose OK ends the job
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 10f));
                GameObject ok = Object.FindObjectOfType<OKWindowWithMultiMessage>().transform.Find("OKButton").gameObject;
                Player.RunFrames(2);
                Player.Click(ok);
                Assert.Equal(GameConstants.WindowResult.OK, result);
            }
            finally
            {
                foreach (var w in Object.FindObjectsOfType<UiPanelControl>()) if (w is FriendPushNotifications.MainWindow || w is FriendPushNotifications.ConfirmationWindow) Object.Destroy(w.gameObject);
                alice.Friends.Clear();
                FieldWorld.Leave();
            }
        }
    }
}

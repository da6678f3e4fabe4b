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
            // Alice's friends (other players): Bob offline, Carol online
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_FRIENDINFO, PacketType.PACKET_TYPE_FRIENDINFO, (rq, so) =>
            {
                so.WriteByte(2);
                so.WriteInt(701); so.WriteStdString("Bob"); so.WriteShort(20); so.WriteByte(1); so.WriteByte(0);
                so.WriteInt(702); so.WriteStdString("Carol"); so.WriteShort(25); so.WriteByte(1); so.WriteByte(0);
                so.WriteBool(true);
                so.WriteBool(false); so.WriteBool(true);
                so.WriteByte(0); so.WriteByte(3);
            });
            GameConstants.WindowResult? result = null;
            try
            {
                var controller = new FriendPushNotifications.WindowController();
                controller.Initialize(res => result = res);
                controller.CreateMainWindow();
                FriendPushNotifications.MainWindow window = Object.FindObjectOfType<FriendPushNotifications.MainWindow>();
                System.Func<FriendPushNotifications.FriendBar[]> bars = () => window.GetComponentsInChildren<FriendPushNotifications.FriendBar>().Where(b => b.MetaData != null).ToArray();
                Assert.True(FieldWorld.Run(() => bars().Length > 0, 10f));
                Assert.Equal(new[] { "Bob" }, bars().Select(b => ((FriendPushNotifications.FriendBar.BarMetaData)b.MetaData).name));

                Player.Click(bars()[0].gameObject);
                window.transform.Find("TextInput").GetComponent<UIInput>().text = "come to the gate";
                Player.Click(window.transform.Find("SendButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<FriendPushNotifications.ConfirmationWindow>() != null, 5f));
                var confirmation = Object.FindObjectOfType<FriendPushNotifications.ConfirmationWindow>();
                Assert.Equal("Bob\n", confirmation.transform.Find("NamesLabel").GetComponent<UILabel>().text);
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
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}

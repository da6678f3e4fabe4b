using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class PushNotifyJobTests
    {
        [Fact]
        public void PushMessageGoesToTheOfflineFriendTheSenderPicked()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_FRIENDINFO, PacketType.PACKET_TYPE_FRIENDINFO, (rq, so) =>
            {
                so.WriteByte(2);
                so.WriteInt(701); so.WriteStdString("Bob"); so.WriteShort(20); so.WriteByte(1); so.WriteByte(0);
                so.WriteInt(702); so.WriteStdString("Carol"); so.WriteShort(25); so.WriteByte(1); so.WriteByte(0);
                so.WriteBool(true);
                so.WriteBool(false); so.WriteBool(true);   // Carol is online: no push for her
            });
            string message = null;
            int[] targets = null;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MESSAGE, PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MESSAGE, (rq, so) =>
            {
                message = rq.ReadStdString(true);
                targets = new int[rq.ReadInt()];
                for (int i = 0; i < targets.Length; i++) targets[i] = rq.ReadInt();
            });
            GameConstants.WindowResult? result = null;
            try
            {
                // the friend menu's notification button
                var controller = new FriendPushNotifications.WindowController();
                controller.Initialize(res => result = res);
                controller.CreateMainWindow();
                var window = Object.FindObjectOfType<FriendPushNotifications.MainWindow>();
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

                Assert.True(FieldWorld.Run(() => targets != null, 10f));
                Assert.Equal(new[] { 701 }, targets);
                Assert.NotNull(message);
                // the result window's OK ends the job
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 5f));
                GameObject ok = Object.FindObjectOfType<OKWindowWithMultiMessage>().transform.Find("m_ok_button_label").parent.gameObject;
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

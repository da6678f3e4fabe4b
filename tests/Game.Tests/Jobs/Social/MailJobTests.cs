using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class MailJobTests
    {
        // the mail menu lists the friend inbox and opens a mail in the reading window (sender, subject, text); its close
        // gives the list back, and the menu's close the field
        [Fact]
        public void MailMenuOpensTheMailAFriendSentInTheReadingWindow()
        {
            FieldWorld.Enter();
            int asked = -1;
            // the inbox: a mail another player (Bob) sent
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_FRIEND_MAIL, PacketType.PACKET_TYPE_GET_FRIEND_MAIL, (rq, so) =>
            {
                rq.ReadShort();
                asked = rq.ReadShort();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(1);
                so.WriteInt(31); so.WriteInt(701); so.WriteStdString("Bob", false);
                so.WriteStdString("see you at the gate", true);
                so.WriteBool(false); so.WriteInt(0); so.WriteShort(0);
                so.WriteStdString("Party time", false);
                so.WriteBool(false); so.WriteLongLong(1700000000000L);
            });
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.mail_no == 31), 10f));
                Assert.Equal(20, asked);
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.mail_no == 31).gameObject);
                FriendMailWindow mail = null;
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectOfType<FriendMailWindow>()) != null, 5f));
                Assert.Equal("Bob", mail.transform.Find("AddressButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("Party time", mail.transform.Find("SubjectLabel").GetComponent<UILabel>().text);
                Assert.StartsWith("see you at the gate", mail.GetComponentInChildren<ItemDescPanel>().DescText);

                Player.Click(mail.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => mail == null && menu.activeSelf, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // writing a mail to no one: the mail window's send with no address chosen says to choose one
        [Fact]
        public void SendingANewMailWithNoAddressAsksForOne()
        {
            FieldWorld.Enter();
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.activeInHierarchy && menu.transform.Find("NewMailButton") != null, 5f));
                Player.RunFrames(2);
                Player.Click(menu.transform.Find("NewMailButton").gameObject);
                MailMakeWindow2 make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<MailMakeWindow2>()) != null, 5f));
                Player.RunFrames(2);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 5f));
                make.transform.Find("SubjectInput").GetComponent<UIInput>().text = "hello";
                Player.Click(make.transform.Find("TransmissionButton").gameObject);
                OkWindowExec noAddress = null;
                Assert.True(FieldWorld.Run(() => (noAddress = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string message = noAddress.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)2556), message);
                Assert.NotEmpty(message);
                Player.Click(noAddress.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => noAddress == null, 5f));
                Player.Click(make.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => make == null && menu.activeSelf, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

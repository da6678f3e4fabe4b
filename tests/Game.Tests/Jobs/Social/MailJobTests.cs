using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class MailJobTests
    {
        // the mail menu lists the friend inbox the server keeps and opens a mail in the reading window (sender, subject,
        // text); its close gives the list back, and the menu's close the field; opened again, the mail's delete takes it off
        // the inbox
        [Fact]
        public void MailMenuOpensTheMailAFriendSentInTheReadingWindow()
        {
            FieldWorld.Enter();
            // the inbox: a mail another player (Bob, a character of another account the server keeps) sent Alice, kept as
            // the server keeps a mail sent to her (FRIEND_MAIL_MULTI_POST); Bob plays on no client here, so the test puts it
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_mailbob"));
            int bobNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Bob", Level = 8 }, 4, out bobNo);
            Assert.NotEqual(0, bobNo);
            GameServer.Character alice = Items.ItemServer.Alice;
            lock (alice.Mails) alice.Mails.Add(new GameServer.FriendMail { From = bobNo, Subject = "Party time", Text = "see you at the gate" });
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.mail_no == 1), 10f));
                // the boxes' pull-down shows its options only while open: its button opens them, a tap beside closes them
                Transform options = menu.transform.Find("PullDownButton/List");
                Assert.True(options.Find("Grid").childCount > 1);
                Assert.Equal(0f, options.localScale.y);
                Player.Click(menu.transform.Find("PullDownButton/Button").gameObject);
                Assert.True(FieldWorld.Run(() => options.localScale.y == 1f, 2f), "the options did not open");
                Player.Click(menu.transform.Find("PullDownButton/CancelCol").gameObject);
                Assert.True(FieldWorld.Run(() => options.localScale.y == 0f, 2f), "the options did not close");
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.mail_no == 1).gameObject);
                FriendMailWindow mail = null;
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectOfType<FriendMailWindow>()) != null, 5f));
                Assert.Equal("Bob", mail.transform.Find("AddressButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("Party time", mail.transform.Find("SubjectLabel").GetComponent<UILabel>().text);
                Assert.StartsWith("see you at the gate", mail.GetComponentInChildren<ItemDescPanel>().DescText);

                Player.Click(mail.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => mail == null && menu.activeSelf && ConnectingDialogBase.Inst == null, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));

                // the menu opened again, the mail opened and deleted: asked, told, and the mail is gone from the server's inbox
                // and the list
                menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.mail_no == 1) && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.mail_no == 1).gameObject);
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectOfType<FriendMailWindow>()) != null && ConnectingDialogBase.Inst == null, 5f));
                Player.Click(mail.transform.Find("DeleteButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)2600), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                lock (alice.Mails) Assert.Empty(alice.Mails);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => mail == null && menu.activeSelf && ConnectingDialogBase.Inst == null, 5f));
                MailListBar left = menu.GetComponentsInChildren<MailListBar>().Single(b => b.gameObject.activeInHierarchy);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.NotFindData), left.transform.Find("m_NameLabel").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { lock (alice.Mails) alice.Mails.Clear(); FieldWorld.Leave(); }
        }

        // the management mail (the HUD's community menu) reads the GM's mails from the server, which holds none for Alice: its
        // one bar says there is no data; its close button gives the field back
        [Fact]
        public void ManagementMailListsNoNoticeMailAndClosesBackToTheField()
        {
            FieldWorld.Enter();
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MANAGEMENT_MAIL);
                MailListBar bar = null;
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && (bar = menu.GetComponentsInChildren<MailListBar>().SingleOrDefault()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TITLE), menu.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.NotFindData), bar.transform.Find("m_NameLabel").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Leave(); }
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
                Assert.True(FieldWorld.Run(() => make == null && menu.activeSelf && ConnectingDialogBase.Inst == null, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Leave(); }
        }

        // a new mail to a friend (Mio, another character the server keeps): address chosen from the friends, subject and
        // text typed, send and send again in the confirmation; the server keeps the mail for Mio and answers OK, and the
        // sent message shows; its OK gives the menu back
        [Fact]
        public void NewMailSentToAFriendIsKeptForTheAddresseeAndSaidToBeSent()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_mail"));
            int mioNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Mio", Level = 12 }, 4, out mioNo);
            GameServer.Character mio = FieldWorld.Server.Accounts.FindCharacter(mioNo);
            // Mio and Alice are friends (made before, Mio's yes on no client here: the server's state)
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.Friends.Add(mioNo);
            mio.Friends.Add(alice.No);
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.activeInHierarchy && menu.transform.Find("NewMailButton") != null, 5f));
                Player.RunFrames(2);
                Player.Click(menu.transform.Find("NewMailButton").gameObject);
                MailMakeWindow2 make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<MailMakeWindow2>()) != null && ConnectingDialogBase.Inst == null, 5f));
                Player.RunFrames(2);
                Player.Click(make.transform.Find("AddressInput").gameObject);
                MailMultiAddressSelectWindow address = null;
                Assert.True(FieldWorld.Run(() => (address = Object.FindObjectOfType<MailMultiAddressSelectWindow>()) != null
                    && address.transform.Find("LeftBars").GetComponentsInChildren<MailMultiAddressSelectBar>().Length == 1, 10f));
                Player.Click(address.transform.Find("LeftBars").GetComponentInChildren<MailMultiAddressSelectBar>().gameObject);
                Assert.True(FieldWorld.Run(() => address.transform.Find("RightBars").GetComponentsInChildren<MailMultiAddressSelectBar>().Length == 1, 5f));
                Player.Click(address.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => address == null && make.gameObject.activeSelf, 5f));
                Assert.Equal("Mio", make.transform.Find("AddressInput/Label").GetComponent<UILabel>().text);
                make.transform.Find("SubjectInput").GetComponent<UIInput>().text = "hello";
                make.transform.Find("MessageInput").GetComponent<UIInput>().text = "see you at the gate";
                Player.Click(make.transform.Find("TransmissionButton").gameObject);

                MailMultiTransmissionConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<MailMultiTransmissionConfirmationWindow>()) != null, 5f));
                Player.Click(confirm.transform.Find("TransmissionButton").gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                string message = sent.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MAIL_SUCCESS_INFO), message);
                Assert.NotEmpty(message);
                GameServer.FriendMail kept = Assert.Single(mio.Mails);
                Assert.Equal(("hello", "see you at the gate", PlayerController.inst.playerStatus.charaNo), (kept.Subject, kept.Text, kept.From));

                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && confirm == null && make == null && menu.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (mio.Mails) mio.Mails.Clear();
                alice.Friends.Clear();
                FieldWorld.Leave();
            }
        }

        // replying to a friend's mail: the reading window's reply opens the writing window (MailMakeWindow2) addressed to the
        // sender (its address pull-down names her), with the subject and the text quoted; sent, the server keeps the reply for Rei
        [Fact]
        public void ReplyToAFriendsMailIsKeptForTheSender()
        {
            FieldWorld.Enter();
            // Rei's mail to Alice, kept as the server keeps a mail sent to her (another player's: the test puts it)
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_replyrei"));
            int reiNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Rei", Level = 8 }, 4, out reiNo);
            GameServer.Character rei = FieldWorld.Server.Accounts.FindCharacter(reiNo);
            GameServer.Character alice = Items.ItemServer.Alice;
            lock (alice.Mails) alice.Mails.Add(new GameServer.FriendMail { From = reiNo, Subject = "Party time", Text = "see you at the gate" });
            // Rei and Alice are friends (made before, Rei's yes on no client here: the server's state)
            rei.Job = 1;
            alice.Friends.Add(reiNo);
            rei.Friends.Add(alice.No);
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.mail_no == 1), 10f));
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.mail_no == 1).gameObject);
                FriendMailWindow mail = null;
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectOfType<FriendMailWindow>()) != null && ConnectingDialogBase.Inst == null, 5f));
                Player.RunFrames(2);
                Player.Click(mail.transform.Find("ReplyButton").gameObject);
                MailMakeWindow2 make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<MailMakeWindow2>()) != null && ConnectingDialogBase.Inst == null
                    && make.transform.Find("PullDownButton/Button/Label").GetComponent<UILabel>().text == "Rei", 5f), "the reply is not addressed to Rei");
                Assert.Equal("Party time", make.transform.Find("SubjectInput").GetComponent<UIInput>().text);
                Assert.Equal("\n>see you at the gate", make.transform.Find("MessageInput").GetComponent<UIInput>().text);
                Player.RunFrames(2);
                Player.Click(make.transform.Find("TransmissionButton").gameObject);
                MailMultiTransmissionConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<MailMultiTransmissionConfirmationWindow>()) != null, 5f));
                Player.Click(confirm.transform.Find("TransmissionButton").gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MAIL_SUCCESS_INFO), sent.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                GameServer.FriendMail kept = Assert.Single(rei.Mails);
                Assert.Equal(("Party time", "\n>see you at the gate", alice.No), (kept.Subject, kept.Text, kept.From));
                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && make == null && ConnectingDialogBase.Inst == null, 10f));
            }
            finally { lock (alice.Mails) alice.Mails.Clear(); alice.Friends.Clear(); rei.Friends.Clear(); FieldWorld.Leave(); }
        }

        // a mail whose send failed is kept on the device (as the mail writing window keeps it, MailMakeWindow.TransmissionTask); the mail
        // menu's sent box lists it, its resend opens the writing window with its text: a friend (Nao, friends made before: the
        // server's state) chosen as the address, a subject typed, send and yes; the server keeps the mail for Nao, the code says
        // it was sent, and the sent box then lists the mail the server holds as sent to Nao
        [Fact]
        public void FailedMailResentFromTheSentBoxIsKeptForTheAddressee()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_mailnao"));
            int naoNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Nao", Level = 9, Job = 1 }, 4, out naoNo);
            GameServer.Character nao = FieldWorld.Server.Accounts.FindCharacter(naoNo);
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.Friends.Add(naoNo);
            nao.Friends.Add(alice.No);
            MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, string.Empty, "see you at the gate", MailGroup.PROPERTY_MODIFICATION, true);
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.activeInHierarchy && ConnectingDialogBase.Inst == null, 5f));
                Player.RunFrames(2);
                string sentBox = StringTable.GetStringTable(2581) + StringTable.GetStringTable(2608);
                Player.Click(menu.transform.Find("PullDownButton/Button").gameObject);
                Transform option = null;
                Assert.True(FieldWorld.Run(() => (option = menu.transform.Find("PullDownButton/List/Grid").Cast<Transform>().FirstOrDefault(o => o.GetComponentInChildren<UILabel>().text == sentBox)) != null, 5f));
                Player.Click(option.gameObject);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.is_failed) && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.is_failed).gameObject);
                FriendMailWindow failed = null;
                Assert.True(FieldWorld.Run(() => (failed = Object.FindObjectOfType<FriendMailWindow>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(failed.transform.Find("ReplyButton").gameObject);
                MailMakeWindow make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<MailMakeWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal("see you at the gate", make.transform.Find("MessageInput").GetComponent<UIInput>().text);
                Player.RunFrames(2);
                Player.Click(make.transform.Find("AddressInput").gameObject);
                MailAddressSelectWindow address = null;
                Assert.True(FieldWorld.Run(() => (address = Object.FindObjectOfType<MailAddressSelectWindow>()) != null
                    && address.GetComponentsInChildren<FriendAddressBar>().Any(b => b.gameObject.activeInHierarchy) && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(address.GetComponentsInChildren<FriendAddressBar>().Single(b => b.gameObject.activeInHierarchy).gameObject);
                Assert.True(FieldWorld.Run(() => address == null && make.gameObject.activeSelf, 5f));
                Assert.Equal("Nao", make.transform.Find("AddressInput/Label").GetComponent<UILabel>().text);
                make.transform.Find("SubjectInput").GetComponent<UIInput>().text = "the gate";
                Player.Click(make.transform.Find("TransmissionButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);
                OkWindowExec sent = null;
                Assert.True(FieldWorld.Run(() => (sent = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.S_2550), sent.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                GameServer.FriendMail kept = Assert.Single(nao.Mails);
                Assert.Equal(("the gate", "see you at the gate", alice.No), (kept.Subject, kept.Text, kept.From));

                Player.Click(sent.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => sent == null && make == null && failed == null && menu.activeSelf
                    && menu.GetComponentsInChildren<MailListBar>().Any(b => !b.MailInfo.is_failed && b.MailInfo.title == "the gate" && b.MailInfo.player_no == naoNo), 10f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                foreach (MailInfo mail in MailMenuWindow.GetConserveMailList(MailMenuWindow.ConserveType.Failed, false))
                {
                    MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)mail.mail_no);
                }
                lock (nao.Mails) nao.Mails.Clear();
                alice.Friends.Clear();
                FieldWorld.Leave();
            }
        }

        // Tom, on his own client, mails Alice three potions of his bag (MAIL_POST: the server takes them from his bag and keeps
        // them on the mail); the mail menu opens the mail in the attachment window, its receipt and yes: the potions go into
        // Alice's bag on the server, the code says they were received, and the mail holds no item any more
        [Fact]
        public void PotionsAttachedToAFriendsMailAreReceivedIntoTheBag()
        {
            FieldWorld.Enter();
            Items.ItemServer.Hold();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var tom = new OtherPlayer("Tom", 15);
            GameServer.BagItem potions = tom.Character.Give(1001, 5);
            try
            {
                tom.Send(new MailPostRequest(MailGroup.Friend, alice.No, "a gift", "three potions", potions.Uid, 3));
                Assert.True(FieldWorld.Run(() => alice.Mails.Count == 1, 5f));
                Assert.Equal(2, potions.Count);
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.appended_item_count == 3) && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.appended_item_count == 3).gameObject);
                FriendAttachMailWindow mail = null;
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectOfType<FriendAttachMailWindow>()) != null && ConnectingDialogBase.Inst == null, 5f));
                Assert.Equal("ポーションx3", mail.transform.Find("AttachItem/NameLabel").GetComponent<UILabel>().text);
                Player.RunFrames(2);
                Player.Click(mail.transform.Find("ReceiptButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Assert.Equal("アイテムを受け取りますか？", sure.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(sure.transform.Find("Yes").gameObject);
                OkWindowExec received = null;
                Assert.True(FieldWorld.Run(() => (received = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UI_K_2115), received.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(3, alice.Bag.Single(b => b.No == 1001).Count);
                Assert.Equal(0, alice.Mails.Single().ItemCount);
                Player.Click(received.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => received == null && mail == null && menu.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (alice.Mails) alice.Mails.Clear();
                Items.ItemServer.Leave();
            }
        }
    }
}

using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    // Mail: the mail list reply and the mails kept on the device (drafts and failed sends) that the send boxes show.
    [Collection("Engine")]
    public class MailTests
    {
        static BinaryInputStream Stream(System.Action<BinaryOutputStream> write)
        {
            var bytes = new ByteArrayOutputStream();
            write(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        [Fact]
        public void MailListReadsEachMailThenTheColumnsNewerServersAppend()
        {
            var reply = new MailLoadResponse();
            reply.ReadResponse(Stream(w =>
            {
                w.WriteByte((int)MailGroup.Friend);
                w.WriteShort(2);
                w.WriteLongLong(10L); w.WriteInt(501); w.WriteStdString("Alice", false); w.WriteStdString("hi", false);
                w.WriteBool(true); w.WriteBool(true); w.WriteInt(3001); w.WriteShort(4);
                w.WriteLongLong(11L); w.WriteInt(502); w.WriteStdString("Bob", false); w.WriteStdString("yo", false);
                w.WriteBool(false); w.WriteBool(false);
                // titles and read flags
                w.WriteStdString("gift", false); w.WriteBool(false);
                w.WriteStdString("hello", false); w.WriteBool(true);
                // send times and the items already taken out
                w.WriteLongLong(0L); w.WriteInt(0);
                w.WriteLongLong(0L); w.WriteInt(3002);
                // multi-address flags, then more mails waiting
                w.WriteBool(false); w.WriteBool(true);
                w.WriteBool(true);
            }));

            Assert.Equal(MailGroup.Friend, reply.group);
            Assert.Equal(2, reply.infoS.Length);
            MailInfo first = reply.infoS[0], second = reply.infoS[1];
            Assert.Equal(MailGroup.Friend, first.group);
            Assert.Equal(10L, first.mail_no);
            Assert.Equal("Alice", first.player_name);
            Assert.True(first.protected_flg);
            Assert.Equal(3001, first.appended_item_no);
            Assert.Equal(4, first.appended_item_count);
            Assert.Equal("gift", first.title);
            Assert.False(first.is_already_read);
            Assert.Equal(0, second.appended_item_no);
            Assert.True(second.is_already_read);
            Assert.Equal(3002, second.src_append_item_no);
            Assert.True(second.multi_post_flg);
            Assert.True(reply.isRestExist);
        }

        [Fact]
        public void DraftsGoToTheirAddresseesSendBoxUntilTheStoreIsFull()
        {
            Player.Reset();
            var go = new GameObject("player");
            go.SetActive(false);
            var player = go.AddComponent<PlayerController>();
            player.fieldPlayer = go.AddComponent<FieldPlayer>();
            player.fieldPlayer.playerNo = 990001;
            PlayerController.inst = player;
            try
            {
                foreach (var type in new[] { MailMenuWindow.ConserveType.Conserve, MailMenuWindow.ConserveType.Failed })
                    foreach (bool guild in new[] { false, true })
                        foreach (MailInfo old in MailMenuWindow.GetConserveMailList(type, guild))
                            MailMenuWindow.DeleteConserveMail(type, (int)old.mail_no);

                Assert.True(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, "to friends", "body", MailGroup.SelfSend, false));
                Assert.True(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, "to the guild", "body", MailGroup.SelfSendGuild, false));
                Assert.True(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Failed, "not sent", "body", MailGroup.PROPERTY_MODIFICATION, true));

                var friendDrafts = MailMenuWindow.GetConserveMailList(MailMenuWindow.ConserveType.Conserve, false);
                Assert.Equal(new[] { "to friends" }, friendDrafts.ConvertAll(m => m.title).ToArray());
                Assert.True(friendDrafts[0].is_conserve);
                Assert.False(friendDrafts[0].is_failed);
                Assert.Equal(new[] { "to the guild" }, MailMenuWindow.GetConserveMailList(MailMenuWindow.ConserveType.Conserve, true).ConvertAll(m => m.title).ToArray());
                var failed = MailMenuWindow.GetConserveMailList(MailMenuWindow.ConserveType.Failed, false);
                Assert.True(failed[0].is_failed);
                Assert.True(failed[0].isConverseAttachmentMail);   // reopened in the mail make window with the attached item

                for (int i = 2; i < MailMenuWindow.CONSERVE_MAX; i++)
                    Assert.True(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, "more", "body", MailGroup.SelfSend, false));
                Assert.False(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, "one too many", "body", MailGroup.SelfSend, false));

                MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Conserve, (int)friendDrafts[0].mail_no);
                Assert.DoesNotContain(MailMenuWindow.GetConserveMailList(MailMenuWindow.ConserveType.Conserve, false), m => m.title == "to friends");
                Assert.True(MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, "fits again", "body", MailGroup.SelfSend, false));
            }
            finally
            {
                PlayerController.inst = null;
                Player.Reset();
            }
        }
    }
}

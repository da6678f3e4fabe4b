using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class MailJobTests
    {
        [Fact]
        public void MailOpensFromTheMenuListingTheFriendInboxTheServerSent()
        {
            FieldWorld.Enter();
            int asked = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_FRIEND_MAIL, PacketType.PACKET_TYPE_GET_FRIEND_MAIL, (rq, so) =>
            {
                rq.ReadShort();
                asked = rq.ReadShort();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(1);
                so.WriteInt(31);
                so.WriteInt(701);
                so.WriteStdString("Bob", false);
                so.WriteStdString("see you at the gate", true);
                so.WriteBool(false);
                so.WriteInt(0);
                so.WriteShort(0);
                so.WriteStdString("Party time", false);
                so.WriteBool(false);
                so.WriteLongLong(1700000000000L);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.mail_no == 31), 10f));
                MailInfo mail = window.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.mail_no == 31).MailInfo;
                Assert.Equal("Bob", mail.player_name);
                Assert.Equal("see you at the gate", mail.messsage);
                Assert.False(mail.is_already_read);
                Assert.Equal(20, asked);
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

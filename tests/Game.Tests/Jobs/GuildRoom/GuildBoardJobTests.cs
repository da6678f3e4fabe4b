using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildBoardJobTests
    {
        [Fact]
        public void GuildBulletinBoardListsTheMessagesTheServerSent()
        {
            FieldWorld.Enter();
            GuildAnswers.AnswerGuild(FieldWorld.Server, "Lions", PlayerController.inst.fieldPlayer.playerNo);
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST, PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST, (rq, so) =>
            {
                so.WriteShort(2);
                so.WriteInt(900);
                so.WriteStdString("Bob");
                so.WriteStdString("raid at nine");
                so.WriteInt(901);
                so.WriteStdString("Carol");
                so.WriteStdString("bring potions");
                so.WriteLongLong(0);
                so.WriteLongLong(0);
                so.WriteBool(false);
            });
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && menu.m_masterFlag && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("BulletinBoardWindow").gameObject);
                BulletinBoradLogBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<BulletinBoradLogBar>()).Length == 2, 10f), "the board did not list the messages");
                string[] comments = bars.Select(b => b.transform.Find("CommentLabel").GetComponent<UILabel>().text).OrderBy(t => t).ToArray();
                Assert.Equal(new[] { "bring potions", "raid at nine" }, comments);
            }
            finally
            {
                GuildAnswers.Close("GuildBulletinBoardWindow");
                GuildAnswers.Close(GuildAnswers.GuildMenuWindows);
                FieldWorld.Leave();
            }
        }
    }
}

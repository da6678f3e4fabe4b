using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRecruitJobTests
    {
        [Fact]
        public void GuildBoardListsARecruitingGuildAndSendsTheApplication()
        {
            FieldWorld.Enter();
            var server = FieldWorld.Server;
            int applied = -1;
            bool asked = false;
            server.Answer(PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED, PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED, (rq, so) =>
            {
                so.WriteByte(1);
                so.WriteInt(GuildAnswers.GuildNo);
                so.WriteStdString("Lions");
                so.WriteShort(3);
                so.WriteByte(10);
                so.WriteShort(1);
                so.WriteShort(99);
                so.WriteStdString("join us", true);
                so.WriteInt(900);
                so.WriteInt(1);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (rq, so) =>
            {
                if (rq.ReadInt() == GuildAnswers.GuildNo) GuildAnswers.WriteGuild(so, "Lions", 900, "Bob");
                else GuildAnswers.WriteNoGuild(so);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, (rq, so) =>
            {
                asked = true;
                so.WriteBool(false);
                so.WriteInt(0);
                so.WriteByte(-1);
            });
            server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                so.WriteInt(rq.ReadInt());
                so.WriteStdString("Bob");
                so.WriteByte(0);
                so.WriteShort(30);
                so.WriteShort(1);
                so.WriteInt(GuildAnswers.GuildNo);
                so.WriteStdString("Lions");
                so.WriteShort(3);
                so.WriteInt(900);
                so.WriteStdString("", true);
                so.WriteInt(0);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN, PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN, (rq, so) =>
            {
                rq.ReadInt();
                Assert.True(rq.ReadBool());
                applied = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            try
            {
                GameObject board = GuildManager.m_inst.GuildBoardMenuCreate();
                GuildBar[] bars = null;
                Assert.True(FieldWorld.Run(() => asked && ConnectingDialogBase.Inst == null, 10f), "the board did not ask for the application");
                bars = board.GetComponentsInChildren<GuildBar>();
                Assert.Single(bars);
                Player.Click(bars[0].gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null
                    && detail.transform.Find("GuildMasterLabel").GetComponent<UILabel>().text == "Bob", 10f), "the guild's details did not show its master");
                Assert.Equal("Lions", detail.transform.Find("GuildNameLabel").GetComponent<UILabel>().text);
                Player.Click("ApplyButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => applied >= 0, 10f), "no application was sent");
                Assert.Equal(GuildAnswers.GuildNo, applied);
            }
            finally
            {
                GuildAnswers.Close("GuildBoardMenu", "GuildDetailWindow", "YesNoWindow", "OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}

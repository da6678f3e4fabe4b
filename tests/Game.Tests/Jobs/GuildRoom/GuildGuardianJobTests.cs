using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGuardianJobTests
    {
        [Fact]
        public void GuardianNpcCountsTheGuildsEmployedGuardians()
        {
            FieldWorld.Enter();
            bool facilities = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO, PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO, (rq, so) =>
            {
                so.WriteInt(2);
                for (int i = 1; i <= 2; i++)
                {
                    so.WriteLongLong(100 + i);  // uid
                    so.WriteInt(500 + i);       // monster
                    so.WriteStdString("guardian" + i);
                    so.WriteInt(0);             // not locked
                    so.WriteInt(0);             // not taken out
                    for (int s = 0; s < 7; s++) so.WriteInt(10);    // hp, atk, matk, def, mdef, cri, exp
                }
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO, PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO, (rq, so) =>
            {
                facilities = true;
                so.WriteInt(0);
            });
            try
            {
                GuildGuardianWindow window = GuildGuardianWindow.Create(result => { });
                Assert.True(FieldWorld.Run(() => facilities && ConnectingDialogBase.Inst == null, 10f), "the guardian window did not load");
                Assert.Equal("守護者一覧(2)", window.transform.Find("m_CageButtonLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                GuildAnswers.Close("GuildGuardianWindow");
                FieldWorld.Leave();
            }
        }
    }
}

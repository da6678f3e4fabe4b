using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the mission ranking has no window in the first commit: the job is its CommonApi calls, run from the field (the
    // test's answer: other players' ranks)
    [Collection("Field")]
    public class MissionJobTests
    {
        [Fact]
        public void MissionSoloRankingOfAMissionComesBackAsTheServerRankedIt()
        {
            FieldWorld.Enter();
            int askedMission = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING, PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING, (rq, so) =>
            {
                askedMission = rq.ReadInt();
                so.WriteByte(1);                        // solo ranking
                so.WriteShort(2);
                so.WriteInt(61500); so.WriteByte(3); so.WriteShort(42); so.WriteInt(1001); so.WriteStdString("Bob", false);
                so.WriteInt(75250); so.WriteByte(1); so.WriteShort(17); so.WriteInt(1002); so.WriteStdString("Carol", false);
            });
            MissionTotalRankingSingle[] ranking = null;
            try
            {
                CommonApi.MissionGetTotalSingleRankingStart(r => ranking = r, 5);
                Assert.True(FieldWorld.Run(() => ranking != null, 10f));
                Assert.Equal(5, askedMission);
                Assert.Equal(new[] { "Bob", "Carol" }, System.Array.ConvertAll(ranking, r => r.name));
                Assert.Equal(new[] { 61500, 75250 }, System.Array.ConvertAll(ranking, r => r.time_score));
                Assert.Equal(42, ranking[0].level);
            }
            finally { FieldWorld.Server.ClearAnswers(); }
        }
    }
}

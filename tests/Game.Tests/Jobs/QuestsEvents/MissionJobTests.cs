using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the mission ranking has no window in the first commit and nothing in it calls the ranking: the job is its CommonApi
    // call, run from the field and answered from the mission results the server keeps
    [Collection("Field")]
    public class MissionJobTests
    {
        [Fact]
        public void MissionSoloRankingOfAMissionComesBackAsTheServerRankedIt()
        {
            FieldWorld.Enter();
            // two other players' clear times of mission 5 (and one of another mission), kept on the server
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_mission"));
            int soraNo, taroNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Sora", Level = 42 }, 4, out soraNo);
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Taro", Level = 17 }, 4, out taroNo);
            GameServer.Character sora = FieldWorld.Server.Accounts.FindCharacter(soraNo), taro = FieldWorld.Server.Accounts.FindCharacter(taroNo);
            sora.MissionClearMs[5] = 75250;
            taro.MissionClearMs[5] = 61500;
            sora.MissionClearMs[6] = 1000;
            MissionTotalRankingSingle[] ranking = null;
            try
            {
                CommonApi.MissionGetTotalSingleRankingStart(r => ranking = r, 5);
                Assert.True(FieldWorld.Run(() => ranking != null, 10f));
                Assert.Equal(new[] { "Taro", "Sora" }, System.Array.ConvertAll(ranking, r => r.name));
                Assert.Equal(new[] { 61500, 75250 }, System.Array.ConvertAll(ranking, r => r.time_score));
                Assert.Equal(17, ranking[0].level);
            }
            finally { sora.MissionClearMs.Clear(); taro.MissionClearMs.Clear(); }
        }
    }
}

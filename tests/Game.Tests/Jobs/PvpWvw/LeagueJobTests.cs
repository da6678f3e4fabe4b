using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class LeagueJobTests
    {
        // the league NPC opens the league menu, which enters the league and shows the player's ranking and record
        [Fact]
        public void LeagueNpcShowsTheRankingAndRecordTheServerSent()
        {
            FieldWorld.Enter();
            bool initAsked = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_INIT, PacketType.PACKET_TYPE_LEAGUE_INIT, (rq, so) =>
            {
                initAsked = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, (rq, so) =>
            {
                // stamina, seconds to recover, month point, rank, week point, rewards received, rank point, total and job ranking
                so.WriteInt(3); so.WriteInt(0); so.WriteInt(0); so.WriteInt(2); so.WriteInt(0); so.WriteShort(0); so.WriteInt(150);
                so.WriteInt(12); so.WriteInt(4);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_LEAGUE_GET_RESULT, PacketType.PACKET_TYPE_LEAGUE_GET_RESULT, (rq, so) =>
            {
                // free and team death matches, then rank matches: total (play, win, lose, draw), this season (play, win, lose, draw)
                so.WriteInt(0); so.WriteShort(0); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);
                so.WriteInt(4); so.WriteInt(3); so.WriteInt(1); so.WriteInt(0);
                so.WriteInt(2); so.WriteInt(1); so.WriteInt(1); so.WriteInt(0);
            });
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "12", 10f));
                Assert.True(initAsked);
                // 3 wins of 4 in all, 1 of 2 this season
                string record = window.transform.Find("ResultInfoLabel").GetComponent<UILabel>().text;
                Assert.Contains("75%", record);
                Assert.Contains("50%", record);
            }
            finally
            {
                if (window != null) window.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}

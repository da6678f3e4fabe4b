using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvPRankingJobTests
    {
        // the ranking board NPC opens the ranking menu; the PvP ranking lists this week's total ranking from the server
        // (the test's answer: the ranks of other players, whom this server does not have)
        [Fact]
        public void RankingBoardNpcListsThisWeeksPvPRanking()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            int askedCourse = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, (rq, so) =>
            {
                askedCourse = rq.ReadByteAsInt();
                // character, points, job, level, name; then the ranks
                so.WriteShort(2);
                so.WriteInt(4242); so.WriteInt(900); so.WriteByte(2); so.WriteShort(40); so.WriteStdString("Bob", false);
                so.WriteInt(me); so.WriteInt(700); so.WriteByte(1); so.WriteShort(1); so.WriteStdString("Alice", false);
                so.WriteBool(true); so.WriteInt(1); so.WriteInt(2);
            });
            PvPRanking.RankingWindow window = null;
            try
            {
                NpcTalk.To(111);
                PvPRanking.RankingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PvPRanking.RankingMenuWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("PvPRankingButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null
                    && window.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>().Length == 2, 10f));
                Assert.Equal((int)PvpTotalRankingCorse.Person, askedCourse);
                PvPRanking.RankingBar[] bars = window.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>();
                Assert.Equal(new[] { "Bob", "Alice" }, bars.Select(b => b.transform.Find("m_name_label").GetComponent<UILabel>().text).ToArray());
                Assert.Equal(new[] { "1", "2" }, bars.Select(b => b.transform.Find("m_ranking_label").GetComponent<UILabel>().text).ToArray());
                // the player's own row is shown again below the list
                Assert.Equal("Alice", window.transform.Find("MyRankingBar/m_name_label").GetComponent<UILabel>().text);
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (window != null) window.OnBackKey();
                foreach (var m in Object.FindObjectsOfType<PvPRanking.RankingMenuWindow>()) m.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}

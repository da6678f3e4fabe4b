using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using InspectionRanking;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class InspectionJobTests
    {
        // the inspection board NPC (174) shows the board's ranks and the player's own, with the player's level: the server
        // has no result of the new character (rank 0)
        [Fact]
        public void InspectionBoardNpcShowsTheTopRanksAndThePlayersOwnRank()
        {
            FieldWorld.Enter();
            // the board: the results of other players
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER, PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER, (rq, so) =>
            {
                so.WriteShort(2);
                so.WriteInt(1); so.WriteInt(701); so.WriteStdString("Bob", false); so.WriteInt(9000);
                so.WriteInt(2); so.WriteInt(702); so.WriteStdString("Carol", false); so.WriteInt(8000);
            });
            InspectionRankingWindow window = null;
            try
            {
                FieldNpc.Talk(174);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<InspectionRankingWindow>()) != null, 5f));
                InspectionRankingBar mine = window.transform.Find("MyRankingBar").GetComponent<InspectionRankingBar>();
                Assert.True(FieldWorld.Run(() => mine.MetaData != null, 10f));
                var me = (InspectionRankingBar.InspectionBarMetaData)mine.MetaData;
                Assert.Equal(0, me.ranking);
                Assert.Equal("Alice", me.name);
                Assert.Equal("Lv1", mine.transform.Find("m_level_label").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<InspectionRankingBar>(true).Any(b => b != mine && b.MetaData != null), 5f));
                var board = window.GetComponentsInChildren<InspectionRankingBar>(true).Where(b => b != mine && b.MetaData != null)
                    .Select(b => ((InspectionRankingBar.InspectionBarMetaData)b.MetaData).name);
                Assert.Equal(new[] { "Bob", "Carol" }, board);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}

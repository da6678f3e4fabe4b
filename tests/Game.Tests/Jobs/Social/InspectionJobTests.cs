using System.Linq;
using Game.Tests.Support;
using InspectionRanking;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class InspectionJobTests
    {
        [Fact]
        public void InspectionBoardShowsTheTopRanksAndThePlayersOwnRank()
        {
            FieldWorld.Enter();
            int asked = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER, PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER, (rq, so) =>
            {
                so.WriteShort(3);
                so.WriteInt(1); so.WriteInt(701); so.WriteStdString("Bob", false); so.WriteInt(9000);
                so.WriteInt(2); so.WriteInt(702); so.WriteStdString("Carol", false); so.WriteInt(8000);
                so.WriteInt(0); so.WriteInt(0); so.WriteStdString("", false); so.WriteInt(0);     // rank 0 ends the board
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK, PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK, (rq, so) =>
            {
                asked = rq.ReadInt();
                so.WriteInt(42);
                so.WriteStdString("Alice", false);
                so.WriteInt(1234);
            });
            InspectionRankingWindow window = null;
            try
            {
                // the inspection board NPC opens the window
                window = InspectionRankingWindow.Create();
                InspectionRankingBar mine = window.transform.Find("MyRankingBar").GetComponent<InspectionRankingBar>();
                Assert.True(FieldWorld.Run(() => mine.MetaData != null, 10f));
                var me = (InspectionRankingBar.InspectionBarMetaData)mine.MetaData;
                Assert.Equal(42, me.ranking);
                Assert.Equal(1234, me.inspection);
                Assert.Equal(PlayerController.inst.fieldPlayer.playerNo, asked);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<InspectionRankingBar>(true).Any(b => b != mine && b.MetaData != null), 5f));
                var board = window.GetComponentsInChildren<InspectionRankingBar>(true).Where(b => b != mine && b.MetaData != null)
                    .Select(b => ((InspectionRankingBar.InspectionBarMetaData)b.MetaData).name);
                Assert.Equal(new[] { "Bob", "Carol" }, board);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}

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
        // the inspection board NPC (174) shows the board the server ranks from its characters' inspection results, and the
        // player's own place on it, with the player's level
        [Fact]
        public void InspectionBoardNpcShowsTheTopRanksAndThePlayersOwnRank()
        {
            FieldWorld.Enter();
            // the inspection results the server keeps: two other players' and Alice's
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_inspection"));
            int inezNo, ivoNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Inez", Level = 40, Inspection = 9000 }, 4, out inezNo);
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Ivo", Level = 35, Inspection = 8000 }, 4, out ivoNo);
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.Inspection = 8500;
            InspectionRankingWindow window = null;
            try
            {
                FieldNpc.Talk(174);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<InspectionRankingWindow>()) != null, 5f));
                InspectionRankingBar mine = window.transform.Find("MyRankingBar").GetComponent<InspectionRankingBar>();
                Assert.True(FieldWorld.Run(() => mine.MetaData != null, 10f));
                Assert.Equal(("2", "Alice", "Lv1", "8500"), (Label(mine, "RankingLabel"), Label(mine, "NameLabel"), Label(mine, "LevelLabel"),
                    Label(mine, "InspectionLabel")));
                // the board's rows, as shown
                System.Func<InspectionRankingBar[]> rows = () => window.transform.Find("RankingList").GetComponentsInChildren<InspectionRankingBar>()
                    .Where(b => b.gameObject.activeInHierarchy).ToArray();
                Assert.True(FieldWorld.Run(() => rows().Length == 3, 5f), "the board shows no rows");
                Assert.Equal(new[] { "Inez", "Alice", "Ivo" }, rows().Select(b => Label(b, "NameLabel")));
                Assert.Equal(new[] { "1", "2", "3" }, rows().Select(b => Label(b, "RankingLabel")));
                // its close button gives the field back
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the board did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                alice.Inspection = 0;
                FieldWorld.Server.Accounts.FindCharacter(inezNo).Inspection = 0;
                FieldWorld.Server.Accounts.FindCharacter(ivoNo).Inspection = 0;
                FieldWorld.Leave();
            }
        }

        static string Label(InspectionRankingBar bar, string name)
        {
            return bar.transform.Find(name).GetComponent<UILabel>().text;
        }
    }
}

using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvPRankingJobTests
    {
        // the ranking board NPC opens the ranking menu; the PvP ranking lists this week's total ranking from the server,
        // which ranks nobody (it keeps no battle results); the player's own row below the list is its own PvP points (none);
        // the GvG ranking likewise, with the guild's points
        [Fact]
        public void RankingBoardNpcListsThisWeeksPvPRankingWithThePlayersOwnRow()
        {
            FieldWorld.Enter();
            PvPRanking.RankingWindow window = null;
            try
            {
                NpcTalk.To(111);
                PvPRanking.RankingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PvPRanking.RankingMenuWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("PvPRankingButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null
                    && Label(window, "MyRankingBar/m_name_label") == "Alice", 10f));
                Assert.Empty(window.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>());
                string none = StringTable.GetStringTable(StringTable.TableData.RANKING_NONE);
                Assert.False(string.IsNullOrEmpty(none));
                Assert.Equal(none, Label(window, "MyRankingBar/m_ranking_label"));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_SCORE), 0), Label(window, "MyRankingBar/m_score_label"));

                // back in the menu, the GvG ranking: the guild's own row is its GvG points the server tells (none)
                Player.Click(window.transform.Find("m_back_button").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && (menu = Object.FindObjectOfType<PvPRanking.RankingMenuWindow>()) != null && menu.gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("m_gvg_ranking_button").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null
                    && ConnectingDialogBase.Inst == null && Label(window, "m_right_title_label") == "GvGランキング", 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.RANKING_SCORE), 0), Label(window, "MyRankingBar/m_score_label"));
            }
            finally
            {
                if (window != null) window.OnBackKey();
                foreach (var m in Object.FindObjectsOfType<PvPRanking.RankingMenuWindow>()) m.OnBackKey();
                FieldWorld.Leave();
            }
        }

        static string Label(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvPRankingJobTests
    {
        // the PvP ranking debug page sets the player's PvP points to 3 (its +1 three times, then its setting), Pax of another
        // account has 5 (what another player did); the ranking board NPC opens the ranking menu, whose PvP ranking lists this
        // week's total ranking from the server, the most points first: Pax, then the player, whose own row below the list is
        // its place and points; the GvG ranking likewise, with the guild's points (none)
        [Fact]
        public void RankingBoardNpcListsThisWeeksPvPRankingWithThePlayersOwnRow()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_pvp"));
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Pax", Level = 20, PvpPoints = 5, Job = 4 }, 4, out int pax);
            var page = new Runner();
            page.steps.Enqueue(new Runner.DebugPage { name = "PvRankingDebug" });
            for (int i = 0; i < 3; i++) page.steps.Enqueue(new Runner.GuiClick { text = "PvPポイント\n+1" });
            page.steps.Enqueue(new Runner.GuiClick { text = "PvPポイント\n設定(3)" });
            PvPRanking.RankingWindow window = null;
            try
            {
                Assert.True(page.Run(() => page.steps.Count == 0 && alice.PvpPoints == 3, 20f), "the debug page did not set the points");
                Object.Destroy(GameObject.Find("PvRankingDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                NpcTalk.To(111);
                PvPRanking.RankingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PvPRanking.RankingMenuWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("PvPRankingButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null
                    && Label(window, "MyRankingBar/m_name_label") == "Alice", 10f));
                string score = StringTable.GetStringTable(StringTable.TableData.RANKING_SCORE);
                Assert.Equal(new[] { "1 Pax " + string.Format(score, 5), "2 Alice " + string.Format(score, 3) }, window.transform.Find("RankingList")
                    .GetComponentsInChildren<PvPRanking.RankingBar>().Select(b => Label(b, "m_ranking_label") + " " + Label(b, "m_name_label") + " " + Label(b, "m_score_label")).ToArray());
                Assert.Equal(("2", string.Format(score, 3)), (Label(window, "MyRankingBar/m_ranking_label"), Label(window, "MyRankingBar/m_score_label")));

                // the drop-downs: ジョブ別, ソードマン系 list Pax (a knight, of the swordsman's line) alone, the player's own row
                // unranked; 先週 lists nobody (the server keeps this week's points alone), and リーグ last week's league ranking of
                // the job, nobody, the own row saying so
                Choose(window, "SearchType", "ジョブ別");
                Choose(window, "JobType", "ソードマン系");
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && Rows(window).SequenceEqual(new[] { "1 Pax " + string.Format(score, 5) }), 10f), "no job ranking");
                Assert.Equal("ランク外 Alice", Label(window, "MyRankingBar/m_ranking_label") + " " + Label(window, "MyRankingBar/m_name_label"));
                Choose(window, "PeriodType", "先週");
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && Rows(window).Length == 0, 10f), "last week listed rows");
                Choose(window, "RankingType", "リーグ");
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && Label(window, "m_right_title_label") == "リーグソードマン系ランキング", 10f), "no league ranking");
                Assert.Equal(new string[0], Rows(window));
                Assert.Equal("ランク外", Label(window, "MyRankingBar/m_name_label"));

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
                alice.PvpPoints = FieldWorld.Server.Accounts.FindCharacter(pax).PvpPoints = 0;
                FieldWorld.Leave();
            }
        }

        static string Label(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }

        static string[] Rows(Component window)
        {
            return window.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>()
                .Select(b => Label(b, "m_ranking_label") + " " + Label(b, "m_name_label") + " " + Label(b, "m_score_label")).ToArray();
        }

        // a drop-down of the window (its list come): its button opens it, its option of that label is chosen
        internal static void Choose(Component window, string pullDown, string option)
        {
            Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 10f), "the list did not come");
            Player.Click(window.transform.Find(pullDown + "/Button").gameObject);
            UILabel label = null;
            Assert.True(FieldWorld.Run(() => (label = window.transform.Find(pullDown + "/List/Grid").GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.text == option)) != null
                && label.transform.parent.GetComponent<Collider>().enabled, 2f), pullDown + " did not open");
            Player.Click(label.transform.parent.gameObject);
        }
    }
}

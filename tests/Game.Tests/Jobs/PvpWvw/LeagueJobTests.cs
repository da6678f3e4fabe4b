using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class LeagueJobTests
    {
        // the league NPC opens the league menu with the new player's record (no matches, full stamina, not ranked); a rank
        // match entry waits for an opponent and can be taken back
        [Fact]
        public void LeagueNpcShowsTheRecordAndEntersARankMatch()
        {
            FieldWorld.Enter();
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－", 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(5027), 5, 5), window.transform.Find("StaminaInfoLabel").GetComponent<UILabel>().text);
                Assert.Contains(string.Format(StringTable.GetStringTable(5031), 0, 0, 0), window.transform.Find("ResultInfoLabel").GetComponent<UILabel>().text);

                Player.Click(window.transform.Find("Buttons/RankMatchButton").gameObject);
                LeagueMatchDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<LeagueMatchDialog>()) != null, 10f));
                FieldWorld.Run(() => false, 1f);
                // the 3 minutes the entry waits, counting down
                Assert.StartsWith("02:5", dialog.transform.Find("WaitTimeValLabel").GetComponent<UILabel>().text);
                // while it looks, its one button cancels the entry; the retry and close of a time-up are not shown
                Assert.DoesNotContain(dialog.GetComponentsInChildren<UILabel>(), l => l.text == StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_RETRY));
                Player.Click(dialog.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<LeagueMatchDialog>() == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);   // as its close button does
                FieldWorld.Run(() => window == null, 2f);
                FieldWorld.Leave();
            }
        }

        // the league menu's rule button tells the league's rules, its reward button lists this week's ranking rewards (its
        // close gives the menu back), and its close button closes the menu
        [Fact]
        public void LeagueMenuTellsTheRulesListsTheRewardsAndCloses()
        {
            FieldWorld.Enter();
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(StringTable.GetStringTable(2145), window.transform.Find("Buttons/RuleDescButton/Label").GetComponent<UILabel>().text);

                Player.Click(window.transform.Find("Buttons/RuleDescButton").gameObject);
                OkWindowExec rules = null;
                Assert.True(FieldWorld.Run(() => (rules = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "no rules");
                Assert.StartsWith("\nランクマッチの結果に応じてポイントが変わります。", rules.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(rules.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => rules == null, 5f), "the rules did not close");

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("Buttons/RewardButton").gameObject);
                LeagueRewardWindow rewards = null;
                Assert.True(FieldWorld.Run(() => (rewards = Object.FindObjectOfType<LeagueRewardWindow>()) != null && !window.gameObject.activeSelf, 5f), "no rewards");
                Assert.True(FieldWorld.Run(() => rewards.transform.Find("RewardDetailLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.League5050), 5f));
                // the total ranking's rewards (LeagueRankingReward.json)
                Assert.Equal(new[] { "1位: 覚醒石,強化石x5", "2位～3位: 強化石x5", "4位～10位: 強化石x2" }, rewards.GetComponentsInChildren<LeagueRewardBar>()
                    .Select(b => b.transform.Find("PointLabel").GetComponent<UILabel>().text + ": " + b.transform.Find("ItemLabel").GetComponent<UILabel>().text).ToArray());
                Player.Click(rewards.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => rewards == null && window.gameObject.activeSelf, 5f), "the menu did not come back");

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the menu did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Run(() => window == null, 2f);
                FieldWorld.Leave();
            }
        }
    }
}

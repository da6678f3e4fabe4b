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
                Player.Click(dialog.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<LeagueMatchDialog>() == null, 10f));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);   // as its close button does
                FieldWorld.Leave();
            }
        }
    }
}

using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRecruitJobTests
    {
        [Fact]
        public void GuildBoardListsARecruitingGuildAndSendsTheApplication()
        {
            FieldWorld.Enter();
            int applied = -1;
            bool asked = false;
            GuildAnswers.AnswerRecruiting(FieldWorld.Server, 1, 99, () => asked = true, no => applied = no);
            try
            {
                GameObject board = GuildManager.m_inst.GuildBoardMenuCreate();
                GuildBar[] bars = null;
                Assert.True(FieldWorld.Run(() => asked && ConnectingDialogBase.Inst == null, 10f), "the board did not ask for the application");
                bars = board.GetComponentsInChildren<GuildBar>();
                Assert.Single(bars);
                Player.Click(bars[0].gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null
                    && detail.transform.Find("GuildMasterLabel").GetComponent<UILabel>().text == "Bob", 10f), "the guild's details did not show its master");
                Assert.Equal("Lions", detail.transform.Find("GuildNameLabel").GetComponent<UILabel>().text);
                Player.Click("ApplyButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => applied >= 0, 10f), "no application was sent");
                Assert.Equal(GuildAnswers.GuildNo, applied);
            }
            finally
            {
                GuildAnswers.Close("GuildBoardMenu", "GuildDetailWindow", "YesNoWindow", "OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}

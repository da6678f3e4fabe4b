using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    // the branches the guild jobs rest on: who may apply
    [Collection("Field")]
    public class GuildRulesTests
    {
        [Fact]
        public void ApplicationOutsideTheGuildsLevelRangeIsRefusedBeforeItIsSent()
        {
            FieldWorld.Enter();
            bool asked = false, applied = false;
            GuildAnswers.AnswerRecruiting(FieldWorld.Server, 50, 99, () => asked = true, no => applied = true);
            try
            {
                GameObject board = GuildManager.m_inst.GuildBoardMenuCreate();
                Assert.True(FieldWorld.Run(() => asked && ConnectingDialogBase.Inst == null, 10f), "the board did not load");
                Player.Click(board.GetComponentInChildren<GuildBar>().gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildDetailExec>() != null && ConnectingDialogBase.Inst == null, 10f), "no guild details");
                Player.Click("ApplyButton");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null, 5f), "the level limit was not shown");
                Player.RunFrames(10);
                Assert.Null(Object.FindObjectOfType<YesNoExec>());
                Assert.False(applied);
            }
            finally
            {
                GuildAnswers.Close("GuildBoardMenu", "GuildDetailWindow", "OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}

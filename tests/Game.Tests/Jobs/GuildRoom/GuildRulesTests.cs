using Game.Tests.Support;
using GameServer;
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
            Guild lions = GuildWorld.Recruiting(50, 99);
            try
            {
                GuildWorld.Talk(110);
                GuildBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the board did not load");
                Player.Click(bar.gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no guild details");
                Player.Click(detail.transform.Find("ApplyButton").gameObject);
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the level limit was not shown");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildDetail_LevelLimitText), notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.RunFrames(10);
                Assert.Null(Object.FindObjectOfType<YesNoExec>());
                Assert.Equal(0, GuildBook.Of(FieldWorld.Server).ApplicationOf(PlayerController.inst.fieldPlayer.playerNo));
            }
            finally
            {
                GuildWorld.Close("GuildBoardMenu", "GuildDetailWindow", "OkWindow");
                GuildWorld.Forget(lions);
                FieldWorld.Leave();
            }
        }
    }
}

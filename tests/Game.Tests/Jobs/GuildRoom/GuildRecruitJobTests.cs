using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRecruitJobTests
    {
        // the guild board NPC lists the recruiting guild of another player; its details show its master, and apply sends the
        // application, which the server keeps
        [Fact]
        public void GuildBoardListsARecruitingGuildAndSendsTheApplication()
        {
            FieldWorld.Enter();
            Guild lions = GuildWorld.Recruiting(1, 99);
            try
            {
                GuildWorld.Talk(110);
                GuildBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the board listed no guild");
                Assert.Equal("Lions", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click(bar.gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null && ConnectingDialogBase.Inst == null
                    && detail.transform.Find("GuildMasterLabel").GetComponent<UILabel>().text == "Bob", 10f), "the guild's details did not show its master");
                Assert.Equal("1/10", detail.transform.Find("MemberNumLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("ApplyButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null && ConnectingDialogBase.Inst == null, 10f), "no answer shown");
                Assert.Equal(lions.No, GuildBook.Of(FieldWorld.Server).ApplicationOf(PlayerController.inst.fieldPlayer.playerNo));
            }
            finally
            {
                GuildWorld.Close("GuildBoardMenu", "GuildDetailWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Forget(lions);
                FieldWorld.Leave();
            }
        }
    }
}

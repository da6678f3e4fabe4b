using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the ASF guild battle runs on field 1 during its session of AsfGuildBattleTimeTable.json (2026/12/20 20:00-22:00, Japan
    // time): a test cannot wait for that day, so it puts the server's clock at 20:30 of it, and a login then (a channel
    // change) enters the field with the event on. Alice's guild "Lions" and another one, "Wolves", scored the cores a new
    // guild has not (set on the server stand-in)
    [Collection("Field")]
    public class LimitedEventsJobTests
    {
        [Fact]
        public void GuildBattleEventShowsTheKillsAndRankTheServerScored()
        {
            FieldWorld.Enter();
            GameServer.Guild lions = null, wolves = null;
            try
            {
                AsfGuildBattle.TimerUI timer = EnterDuringTheBattle(out lions, out wolves);
                Assert.True(FieldWorld.Run(() => timer.transform.Find("m_ranking_label").GetComponent<Text>().text != "", 10f));
                Assert.Equal("12体撃破 2位", timer.transform.Find("m_ranking_label").GetComponent<Text>().text);
                Assert.NotNull(GameSystem.inst.asfGuildBattleEventController);
            }
            finally { Leave(lions, wolves); }
        }

        [Fact]
        public void GuildBattleTimersButtonShowsTheResultWithOwnTeamsRank()
        {
            FieldWorld.Enter();
            GameServer.Guild lions = null, wolves = null;
            try
            {
                AsfGuildBattle.TimerUI timer = EnterDuringTheBattle(out lions, out wolves);
                Player.RunFrames(2);
                Player.Click(timer.transform.Find("_button").gameObject);
                AsfGuildBattle.ResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<AsfGuildBattle.ResultWindow>()) != null, 10f));
                Player.RunFrames(2);
                Transform myTeam = result.transform.Find("_myTeamBar");
                Assert.Equal("2", myTeam.Find("_rankLabel").GetComponent<UILabel>().text);
                Assert.Equal("Lions", myTeam.Find("_nameLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "Wolves", "Lions" }, result.transform.Find("RankingList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                // the first team is chosen: its guilds are listed
                Assert.Equal(new[] { "Wolves" }, result.transform.Find("GuildList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                Assert.False(UIManager.MainUIVisible);
                // its close button gives the field back
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)0), result.transform.Find("CloseButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Tap(result.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && UIManager.MainUIVisible, 5f), "the result did not close");
            }
            finally { Leave(lions, wolves); }
        }

        // the guilds' scores, the clock in the session, and a login into field 1: the field's event controller and its timer
        static AsfGuildBattle.TimerUI EnterDuringTheBattle(out GameServer.Guild lions, out GameServer.Guild wolves)
        {
            lions = GuildWorld.Belong(lead: false);
            lions.CoreKills = 12;
            wolves = GameServer.GuildBook.Of(FieldWorld.Server).Found("Wolves", 902, "Eve");
            wolves.CoreKills = 20;
            FieldWorld.Server.ClockAhead = new System.DateTimeOffset(2026, 12, 20, 20, 30, 0, System.TimeSpan.FromHours(9)) - System.DateTimeOffset.UtcNow;
            NetManager.inst.StartCoroutine(NetManager.inst.ChannelChange(NetManager.inst.channelNo));
            Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin && GameSystem.inst.asfGuildBattleEventController != null, 30f), "the event did not start");
            AsfGuildBattle.TimerUI timer = null;
            Assert.True(FieldWorld.Run(() => (timer = Object.FindObjectOfType<AsfGuildBattle.TimerUI>()) != null, 5f));
            return timer;
        }

        static void Leave(GameServer.Guild lions, GameServer.Guild wolves)
        {
            FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
            foreach (var window in Object.FindObjectsOfType<AsfGuildBattle.ResultWindow>()) Object.Destroy(window.gameObject);
            foreach (var timer in Object.FindObjectsOfType<AsfGuildBattle.TimerUI>()) Object.Destroy(timer.gameObject);
            foreach (var controller in Object.FindObjectsOfType<AsfGuildBattle.EventController>()) Object.Destroy(controller.gameObject);
            UIManager.pvpPanelActive = false;
            UIManager.MainUIVisible = true;
            if (lions != null) GuildWorld.Forget(lions, wolves);
            FieldWorld.Leave();
        }
    }
}

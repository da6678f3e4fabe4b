using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Jobs.Items;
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

        // the Nico team event runs on field 1 during its session of NicoTeamEventTimeTable.json (2026/12/21 20:00-22:00, Japan
        // time): a login then shows its teams (NicoTeamEventTeams.json) with the scores the server keeps (the defeats other players
        // made, set on the server stand-in); the server sends the scores again while it runs, and its end shows the finish
        [Fact]
        public void NicoTeamEventShowsTheTeamsScoresToTheSessionsEnd()
        {
            FieldWorld.Enter();
            var scores = FieldWorld.Server.NicoTeamScores;
            try
            {
                lock (scores) { scores[10] = 30; scores[11] = 45; }
                EnterDuring(new System.DateTimeOffset(2026, 12, 21, 20, 30, 0, System.TimeSpan.FromHours(9)), () => NicoEventMenuManager.m_instance != null);
                NicoEventCountPanel panel = null;
                Assert.True(FieldWorld.Run(() => (panel = Object.FindObjectOfType<NicoEventCountPanel>()) != null && panel.teams != null, 10f));
                Assert.Equal(new[] { "赤組 30", "白組 45" }, panel.teams.Select(t => t.nameText.text + " " + t.countText.text).ToArray());
                Assert.True(FieldWorld.Run(() => panel.timeText.text.StartsWith("89:"), 2f), "no time left shown: " + panel.timeText.text);
                // another player's defeat for the white team: the scores come again
                lock (scores) scores[11] = 46;
                Assert.True(FieldWorld.Run(() => panel.teams[1].countText.text == "46", 10f), "the scores did not come again");
                // the session's end
                FieldWorld.Server.ClockAhead = new System.DateTimeOffset(2026, 12, 21, 22, 0, 1, System.TimeSpan.FromHours(9)) - System.DateTimeOffset.UtcNow;
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<Transform>().Any(t => t.name.Contains("battle_finish")), 10f), "no finish shown");
            }
            finally
            {
                lock (scores) scores.Clear();
                NicoEventMenuManager.Delete();
                Leave(null, null);
            }
        }

        // the 2015-09 event runs on field 1 during its session of Event201509TimeTable.json (2026/12/22 20:00-22:00, Japan time);
        // Bart, another player, takes part and defeated 3 players, Alice 1 (set on the server stand-in): the timer shows Alice's
        // defeats and rank and the players in the field, its button the result of those who took part
        [Fact]
        public void Event201509TimersButtonShowsTheResultOfThoseWhoTookPart()
        {
            FieldWorld.Enter();
            FieldWorld.Server.ClockAhead = new System.DateTimeOffset(2026, 12, 22, 20, 30, 0, System.TimeSpan.FromHours(9)) - System.DateTimeOffset.UtcNow;
            OtherPlayer bart = new OtherPlayer("Bart", 12);
            try
            {
                bart.Send(new Event201509GetScoreRequest());
                Assert.True(System.Threading.SpinWait.SpinUntil(() => bart.Received(PacketType.PACKET_TYPE_EV201509_GET_DETAIL) != null, 10000));
                bart.Character.Event201509Kills = 3;
                ItemServer.Alice.Event201509Kills = 1;
                EnterDuring(new System.DateTimeOffset(2026, 12, 22, 20, 30, 0, System.TimeSpan.FromHours(9)), () => GameSystem.inst.battleRoyaleEventController != null);
                Event201509.TimerUI timer = null;
                Assert.True(FieldWorld.Run(() => (timer = Object.FindObjectOfType<Event201509.TimerUI>()) != null
                    && timer.transform.Find("m_ranking_label").GetComponent<Text>().text != "", 10f));
                Assert.Equal("1体撃破 2位", timer.transform.Find("m_ranking_label").GetComponent<Text>().text);
                Assert.Equal("残り2人", timer.transform.Find("m_remaining_label").GetComponent<Text>().text);
                Player.RunFrames(2);
                Player.Click(timer.transform.Find("_button").gameObject);
                Event201509.ResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<Event201509.ResultWindow>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal(new[] { "2", "Alice", "1体撃破" }, new[] { "RankLabel", "NameLabel", "KillLabel" }.Select(n => result.transform.Find(n).GetComponent<UILabel>().text).ToArray());
                Assert.Equal(new[] { "1 Bart 3", "2 Alice 1" }, result.transform.Find("RankingList").GetComponentsInChildren<Event201509.ResultBar>()
                    .Select(b => (Event201509.ResultBar.BarMetaData)b.MetaData).Select(m => m.rank + " " + m.name + " " + m.kill).ToArray());
                Assert.False(UIManager.MainUIVisible);
                FieldWorld.Tap(result.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && UIManager.MainUIVisible, 5f), "the result did not close");
            }
            finally
            {
                bart.Dispose();
                ItemServer.Alice.Event201509Kills = 0;
                ItemServer.Alice.Event201509Entered = false;
                foreach (var timer in Object.FindObjectsOfType<Event201509.TimerUI>()) Object.Destroy(timer.gameObject);
                foreach (var controller in Object.FindObjectsOfType<Event201509.EventController>()) Object.Destroy(controller.gameObject);
                Leave(null, null);
            }
        }

        // the clock in an event's session and a login into field 1 (a channel change), until the event is on
        static void EnterDuring(System.DateTimeOffset time, System.Func<bool> on)
        {
            FieldWorld.Server.ClockAhead = time - System.DateTimeOffset.UtcNow;
            NetManager.inst.StartCoroutine(NetManager.inst.ChannelChange(NetManager.inst.channelNo));
            Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin && on(), 30f), "the event did not start");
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

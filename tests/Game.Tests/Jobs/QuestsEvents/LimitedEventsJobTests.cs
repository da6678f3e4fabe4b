using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class LimitedEventsJobTests
    {
        [Fact]
        public void GuildBattleEventShowsTheKillsAndRankTheServerScored()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, (rq, so) =>
            {
                so.WriteInt(600);   // rest time (s)
                so.WriteInt(0);     // not waiting for the start
                so.WriteInt(3);     // rank
                so.WriteInt(12);    // core kills
            });
            // what the field change does when MOBFIELDIN says an ASF guild battle is on
            AsfGuildBattle.EventController controller = AsfGuildBattle.EventController.Create();
            try
            {
                AsfGuildBattle.TimerUI timer = null;
                Assert.True(FieldWorld.Run(() => (timer = Object.FindObjectOfType<AsfGuildBattle.TimerUI>()) != null
                    && timer.transform.Find("m_ranking_label").GetComponent<Text>().text != "", 10f));
                Assert.Equal("12体撃破 3位", timer.transform.Find("m_ranking_label").GetComponent<Text>().text);
                Assert.Same(controller, GameSystem.inst.asfGuildBattleEventController);
            }
            finally
            {
                var timer = Object.FindObjectOfType<AsfGuildBattle.TimerUI>();
                if (timer != null) Object.Destroy(timer.gameObject);
                Object.Destroy(controller.gameObject);
                UIManager.pvpPanelActive = false;
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void GuildBattleTimersButtonShowsTheResultWithOwnTeamsRank()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, (rq, so) =>
            {
                so.WriteInt(0); so.WriteInt(0); so.WriteInt(2); so.WriteInt(7);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT, PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT, (rq, so) =>
            {
                so.WriteInt(2);
                so.WriteInt(1); so.WriteInt(11); so.WriteStdString("Red Wolves"); so.WriteInt(20);
                so.WriteInt(1); so.WriteInt(11); so.WriteStdString("Red Wolves"); so.WriteInt(20);
                so.WriteInt(2); so.WriteInt(12); so.WriteStdString("Blue Lions"); so.WriteInt(7);
                so.WriteInt(1); so.WriteInt(12); so.WriteStdString("Blue Lions"); so.WriteInt(7);
                so.WriteInt(12); so.WriteInt(2); so.WriteInt(7); so.WriteStdString("Blue Lions");   // our team
            });
            AsfGuildBattle.EventController controller = AsfGuildBattle.EventController.Create();
            try
            {
                AsfGuildBattle.TimerUI timer = null;
                Assert.True(FieldWorld.Run(() => (timer = Object.FindObjectOfType<AsfGuildBattle.TimerUI>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(timer.transform.Find("_button").gameObject);
                AsfGuildBattle.ResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<AsfGuildBattle.ResultWindow>()) != null, 10f));
                Player.RunFrames(2);
                Transform myTeam = result.transform.Find("_myTeamBar");
                Assert.Equal("2", myTeam.Find("_rankLabel").GetComponent<UILabel>().text);
                Assert.Equal("Blue Lions", myTeam.Find("_nameLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "Red Wolves", "Blue Lions" }, result.transform.Find("RankingList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                // the first team is chosen: its guilds are listed
                Assert.Equal(new[] { "Red Wolves" }, result.transform.Find("GuildList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                Assert.False(UIManager.MainUIVisible);
            }
            finally
            {
                var timer = Object.FindObjectOfType<AsfGuildBattle.TimerUI>();
                if (timer != null) Object.Destroy(timer.gameObject);
                Object.Destroy(controller.gameObject);
                UIManager.pvpPanelActive = false;
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}

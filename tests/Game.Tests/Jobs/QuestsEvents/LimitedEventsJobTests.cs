using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the guild battle's scores and results are the tests' answers: the teams' battles are other players'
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
                FieldWorld.Server.ClearAnswers();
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
                so.WriteInt(1); so.WriteInt(11); so.WriteStdString("赤の狼"); so.WriteInt(20);
                so.WriteInt(1); so.WriteInt(11); so.WriteStdString("赤の狼"); so.WriteInt(20);
                so.WriteInt(2); so.WriteInt(12); so.WriteStdString("青の獅子"); so.WriteInt(7);
                so.WriteInt(1); so.WriteInt(12); so.WriteStdString("青の獅子"); so.WriteInt(7);
                so.WriteInt(12); so.WriteInt(2); so.WriteInt(7); so.WriteStdString("青の獅子");   // our team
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
                Assert.Equal("青の獅子", myTeam.Find("_nameLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "赤の狼", "青の獅子" }, result.transform.Find("RankingList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                // the first team is chosen: its guilds are listed
                Assert.Equal(new[] { "赤の狼" }, result.transform.Find("GuildList").GetComponentsInChildren<AsfGuildBattle.ResultBar>()
                    .Select(b => ((AsfGuildBattle.ResultBar.BarMetaData)b.MetaData).name).ToArray());
                Assert.False(UIManager.MainUIVisible);
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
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

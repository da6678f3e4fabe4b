using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildMgmtJobTests
    {
        [Fact]
        public void GuildMenuOpensShowingTheGuildTheServerSent()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            GuildAnswers.AnswerGuild(FieldWorld.Server, "Lions", me);
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD);
                Assert.NotNull(window);
                GuildMenuExec menu = window.GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && menu.m_masterFlag, 10f), "the guild info window did not show the guild");
                UILabel established = menu.guildInfo.transform.Find("EstablishmentDateLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => established.text != "", 5f));
                Assert.Equal("2015.06.15", established.text);
                Assert.Equal("Lions", menu.m_guildInfo.name);
            }
            finally
            {
                GuildAnswers.Close(GuildAnswers.GuildMenuWindows);
                FieldWorld.Leave();
            }
        }
    }
}

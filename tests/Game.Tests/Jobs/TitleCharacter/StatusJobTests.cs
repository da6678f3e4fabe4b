using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // STATUS of the main menu: the status window asks the server for the character's status (CHRSTAT) and shows it.
    [Collection("Field")]
    public class StatusJobTests
    {
        [Fact]
        public void StatusWindowOpensFromTheMenuShowingTheStatusTheServerSent()
        {
            FieldWorld.Enter();
            TitleCharacterAnswers.EmptyBag();
            TitleCharacterAnswers.NoPets();
            GameServer.ServerSettings.NewCharacterStatus status = FieldWorld.Server.Settings.NewCharacter;
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                StatusMainWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<StatusMainWindow>()) != null && Label(window, "m_HPLabel") != "", 10f));

                Assert.Equal("Alice", Label(window, "m_TitleLabel"));
                Assert.Equal(status.MaxHp + "/" + status.MaxHp, Label(window, "m_HPLabel"));
                Assert.Equal(status.MaxSp + "/" + status.MaxSp, Label(window, "m_SPLabel"));
                Assert.Equal(status.Level.ToString(), Label(window, "m_BaseLvLabel"));
                Assert.Equal(status.Str.ToString(), Label(window, "m_STRLabel"));
                Assert.Equal(status.StatusPoints.ToString(), Label(window, "m_StatUpLabel"));
            }
            finally
            {
                if (StatusWindowManager.Inst != null) StatusWindowManager.Inst.CloseAll();
                FieldWorld.Leave();
            }
        }

        static string Label(Component window, string name)
        {
            return window.transform.Find(name).GetComponent<UILabel>().text;
        }
    }
}

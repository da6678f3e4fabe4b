using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    // The main menu launches the jobs of the field (MainMenuExec.CreateUIManager, as the HUD's menu does): its status
    // choice opens the status window over the character the server put in field 1.
    [Collection("Field")]
    public class MainHudJobTests
    {
        [Fact]
        public void StatusOpensFromTheMainMenuShowingTheCharacterTheServerSent()
        {
            FieldWorld.Enter();
            try
            {
                // the HUD's status bar titles the character's battle power
                Transform bar = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar");
                Assert.Equal("戦闘力", bar.Find("_inspectionTitleText").GetComponent<UnityEngine.UI.Text>().text);
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                Assert.NotNull(manager.GetComponent<StatusWindowManager>());
                StatusMainWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<StatusMainWindow>()) != null
                    && window.transform.Find("m_HPLabel").GetComponent<UILabel>().text != string.Empty, 10f));
                Assert.Equal("Alice", window.transform.Find("m_TitleLabel").GetComponent<UILabel>().text);
                Assert.StartsWith("100/", window.transform.Find("m_HPLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (StatusWindowManager.Inst != null) StatusWindowManager.Inst.CloseAll();
                FieldWorld.Leave();
            }
        }
    }
}

using UnityEngine;
using Xunit;

namespace Game.Tests.UiFramework
{
    // The NGUI-era dialogs, opened through their own Create (CommonApiBase.CreateUi under "UI Root (2D)") from the prefab
    // views Resources/ui/PartyWindow/OkWindow, YesNoWindow and ui/PlayerTower/EditTowerMember/OKWindow: a click on the button
    // reaches the window through OverlayUiPanelControl / UiPanelControl and its answer reaches the caller.
    [Collection("Engine")]
    public class NguiDialogTests
    {
        static void ResetEngine()
        {
            Player.Reset();
            OverlayUiPanelControl.Reset();
            new GameObject("UI Root (2D)", typeof(UIRoot));
        }

        [Fact]
        public void OkWindowIsAnOverlayUntilItsButtonAnswers()
        {
            ResetEngine();
            bool? answer = null;
            OkWindowExec window = OkWindowExec.Create(r => answer = r, "Party", "The party was disbanded.");
            Player.Step();
            Assert.True(OverlayUiPanelControl.isExist);
            Assert.Equal("The party was disbanded.", window.transform.Find("MessageLabel").GetComponent<UILabel>().text);

            Assert.True(Player.Click("UI Root (2D)/OkWindow/Button"));
            Player.Step();

            Assert.True(answer);
            Assert.True(window == null);
            Assert.False(OverlayUiPanelControl.isExist);
        }

        [Fact]
        public void YesNoWindowAnswersWithTheButtonClicked()
        {
            ResetEngine();
            bool? first = null, second = null;
            YesNoExec.Create(r => first = r, "Party", "Leave the party?");
            Player.Step();
            Assert.True(Player.Click("UI Root (2D)/YesNoWindow/Yes"));
            Player.Step();
            YesNoExec.Create(r => second = r, "Party", "Leave the party?");
            Player.Step();
            Assert.True(Player.Click("UI Root (2D)/YesNoWindow/No"));
            Player.Step();

            Assert.True(first);
            Assert.False(second);
            Assert.Null(GameObject.Find("UI Root (2D)/YesNoWindow"));
        }

        [Fact]
        public void OkWindowAddedToItsViewHidesOnOkAndIsDestroyedOnlyWhenAsked()
        {
            ResetEngine();
            OKWindow kept = OKWindow.Create();
            kept.SetText("Job", "Skills were reset.");
            kept.SetButtonText("Close");
            Player.Step();
            Assert.Equal("Skills were reset.", kept.transform.Find("Message").GetComponent<UILabel>().text);
            GameObject view = kept.gameObject;
            Player.Click(view.transform.Find("OKButton").gameObject);
            Player.Step();
            Assert.True(kept == null);
            Assert.False(view == null);
            Assert.False(view.activeSelf);

            OKWindow gone = OKWindow.Create();
            gone.SetAutoDestroyFlag(true);
            GameObject obj = gone.gameObject;
            Player.Step();
            Player.Click(gone.transform.Find("OKButton").gameObject);
            Player.Step();
            Assert.True(obj == null);
        }
    

        [Fact]
        public void InputDialogHandsBackTheTypedTextOnEnterAndNothingOnCancel()
        {
            ResetEngine();
            var answers = new System.Collections.Generic.List<string>();
            CommonApiBase.InputDialogStart((ok, text) => answers.Add(ok + ":" + text), "Guild", "Name the guild", "Decide", "Back", 8, "Knights", UIInput.KeyboardType.Default, null);
            Player.Step();
            Transform dialog = GameObject.Find("UI Root (2D)/InputDialog").transform;
            Assert.Equal("Name the guild", dialog.Find("Message").GetComponent<UILabel>().text);
            Assert.Equal("Decide", dialog.Find("Enter/Label").GetComponent<UILabel>().text);
            Assert.Equal("Knights", dialog.Find("Input").GetComponent<UIInput>().text);
            dialog.Find("Input").GetComponent<UIInput>().text = "Dragons";
            Assert.True(Player.Click("UI Root (2D)/InputDialog/Enter"));
            Player.Step();

            CommonApiBase.InputDialogStart((ok, text) => answers.Add(ok + ":" + text), "Guild", "Name the guild", "Decide", "Back", 8, "", UIInput.KeyboardType.Default, null);
            Player.Step();
            Assert.True(Player.Click("UI Root (2D)/InputDialog/Cancel"));
            Player.Step();

            Assert.Equal(new[] { "True:Dragons", "False:" }, answers.ToArray());
            Assert.Null(GameObject.Find("UI Root (2D)/InputDialog"));
        }
    }
}

using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UiFramework
{
    // The generic uGUI dialogs the game opens through CommonApiBase (MessageBox_UGUI / YesNoDialog_UGUI): built from
    // their views (Resources/UGUI/Dialog), their button is clicked and the answer reaches the caller's callback.
    [Collection("Engine")]
    public class DialogTests
    {
        static void ResetEngine()
        {
            Player.Reset();
            // CanvasManager keeps its instance in a static field; the reset destroyed that object
            typeof(UGUI.CanvasManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static Text TextOf(Component dialog, string child)
        {
            return dialog.GetComponentsInChildren<Text>(true).Single(t => t.name == child);
        }

        [Fact]
        public void OkDialogAnswersOnceAndClosesWhenItsButtonIsClicked()
        {
            ResetEngine();
            int calls = 0;
            GameObject obj = CommonApiBase.MessageBox_UGUI(() => calls++, "Notice", "Lost [FF0000]3[-] items", "OK", true, null, null);
            var dialog = obj.GetComponent<UGUI.OkDialog>();

            // the NGUI colour tags of the message become rich-text tags
            Assert.Equal("Notice", TextOf(dialog, "_titleText").text);
            Assert.Equal("Lost <color=#FF0000>3</color> items", TextOf(dialog, "_messageText").text);

            Player.RunFrames(10);
            Player.Click(obj.transform.Find("_button").gameObject);
            Assert.Equal(1, calls);

            Player.RunFrames(15);
            Assert.True(obj == null);
        }

        [Fact]
        public void YesNoDialogAnswersWithTheButtonClicked()
        {
            ResetEngine();
            bool? yesAnswer = null;
            GameObject yes = CommonApiBase.YesNoDialog_UGUI(r => yesAnswer = r, "Sell", "Sell the sword?", "Yes", "No", true, null, null, null, true);
            Assert.Equal("Yes", TextOf(yes.GetComponent<UGUI.YesNoDialog>(), "_yesText").text);
            Player.RunFrames(10);
            Player.Click(yes.transform.Find("_yesButton").gameObject);

            bool? noAnswer = null;
            GameObject no = CommonApiBase.YesNoDialog_UGUI(r => noAnswer = r, "Sell", "Sell the shield?", "Yes", "No", true, null, null, null, true);
            Player.RunFrames(10);
            Player.Click(no.transform.Find("_noButton").gameObject);

            Assert.True(yesAnswer);
            Assert.False(noAnswer);
        }
    }
}

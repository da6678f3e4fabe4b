using UnityEngine;
using Xunit;

namespace Game.Tests.UiFramework
{
    // A window that comes from a prefab view (Resources/ui/CharacterCreateWindow/NameInputWindow.prefab.json): the
    // character-name window, opened through its own Create (CommonApiBase.CreateUi), answers the click on its child "OKButton".
    [Collection("Engine")]
    public class NameInputWindowTests
    {
        [Fact]
        public void OkButtonSendsTheTypedNameCutToTheLimitTheWindowSetAtStart()
        {
            Player.Reset();
            ConstData consts = GlobalResources.instance.constData;
            GlobalResources.instance.constData = new ConstData { elements = new[] { new ConstElement { const_name = "MaxPlayerNameChar", value = new[] { "8" } } } };
            try
            {
                new GameObject("UI Root (2D)", typeof(UIRoot));
                bool? pushedOk = null;
                string pushedName = null;

                NameInputWindow window = NameInputWindow.Create(true);
                window.OnPushButtonFunc = (ok, name) => { pushedOk = ok; pushedName = name; };
                window.SetText("Name", "Enter a name", "OK", "Back");
                Player.Step();
                window.GetComponentInChildren<UIInput>().text = "ABCDEFGHIJKL";

                Assert.True(Player.Click("UI Root (2D)/NameInputWindow/OKButton"));
                Assert.True(pushedOk);
                Assert.Equal("ABCDEFGH", pushedName);
                Assert.False(window.gameObject.activeSelf);
                Assert.Equal("OK", window.transform.Find("OKButton/Label").GetComponent<UILabel>().text);
            }
            finally
            {
                GlobalResources.instance.constData = consts;
            }
        }
    }
}

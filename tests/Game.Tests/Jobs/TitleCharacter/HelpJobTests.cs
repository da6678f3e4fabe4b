using Game.Tests.Support;
using Garnorex.Plugin.WebView;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // HELP_BOOK of the main menu: the help book opens in the web view, signed in to the web shop (the server stand-in's
    // /shop/login/) and led on to the help book index of the master data (const HelpBookIndexURL), whose page it shows;
    // its close button brings the main UI back.
    [Collection("Field")]
    public class HelpJobTests
    {
        [Fact]
        public void HelpBookOpensTheHelpIndexInTheWebViewAndClosesBackToTheMainUi()
        {
            FieldWorld.Enter();
            PaidShop.PaidShopWebViewWindow window = null;
            try
            {
                MainMenuExec.CreateUIManager(MainMenuExec.UIManagerKind.HELP_BOOK);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PaidShop.PaidShopWebViewWindow>()) != null && window.IsOpenWebView, 5f));
                Assert.False(UIManager.MainUIVisible);

                WebViewPlugin page = null;
                Assert.True(FieldWorld.Run(() => (page = WebViewPlugin.Shown) != null, 5f), "no page shown");
                Assert.Equal("http://" + GameConstants.WebAPIHttpHost + "/help_book/", page.Url);
                Assert.Equal("ヘルプ ヘルプの項目はまだありません。", page.Text);

                FieldWorld.Run(() => false, 1f);
                Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible && WebViewPlugin.Shown == null, 5f));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}

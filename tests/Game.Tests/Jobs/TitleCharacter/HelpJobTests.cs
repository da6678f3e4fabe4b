using System.Reflection;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // HELP_BOOK of the main menu: the help book opens in the web view, signed in to the web shop and redirected to the
    // help book index of the master data (const HelpBookIndexURL); its close button brings the main UI back.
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

                WebViewObject web = window.GetWebViewWindow().WebViewObject;
                string url = (string)typeof(WebViewObject).GetField("lastPostUrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(web);
                string data = (string)typeof(WebViewObject).GetField("lastPostData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(web);
                Assert.EndsWith("://" + GameConstants.WebAPIHttpHost + "/shop/login/", url);
                Assert.EndsWith("&redirect_page=/help_book/", data);

                FieldWorld.Run(() => false, 1f);
                Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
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

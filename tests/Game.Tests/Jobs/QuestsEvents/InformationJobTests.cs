using Game.Tests.Support;
using Garnorex.Plugin.WebView;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class InformationJobTests
    {
        [Fact]
        public void InformationOpensFromTheMenuAsTheWebShopLoginRedirectingToTheNotices()
        {
            FieldWorld.Enter();
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.INFORMATION);
                Assert.NotNull(window);
                var view = window.GetComponent<PaidShop.PaidShopWebViewWindow>();
                Assert.True(view.IsOpenWebView);
                Assert.False(UIManager.MainUIVisible);
                // the web view shows the notices page, where the shop login led it: none published
                WebViewPlugin page = null;
                Assert.True(FieldWorld.Run(() => (page = WebViewPlugin.Shown) != null, 5f), "no page shown");
                Assert.Equal("http://" + GameConstants.WebAPIHttpHost + "/shop_information/", page.Url);
                Assert.Equal("お知らせ 現在お知らせはありません。", page.Text);
                // its close button closes it and gives the main UI back
                Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f));
                Assert.True(UIManager.MainUIVisible);
            }
            finally { FieldWorld.Leave(); UIManager.MainUIVisible = true; }
        }
    }
}

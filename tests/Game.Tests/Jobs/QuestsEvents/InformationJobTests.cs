using Game.Tests.Support;
using Garnorex.Plugin.WebView;
using Host;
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
                // the back key (Escape, a device's back key: no page before in the web view, the game takes it) closes it and
                // gives the main UI back
                Runner back = new Runner();
                back.steps.Enqueue(new Runner.Key { key = KeyCode.Escape });
                Assert.True(back.Run(() => window == null && WebViewPlugin.Shown == null, 5f), "the back key did not close the notices");
                Assert.True(UIManager.MainUIVisible);
            }
            finally { FieldWorld.Leave(); UIManager.MainUIVisible = true; }
        }
    }
}

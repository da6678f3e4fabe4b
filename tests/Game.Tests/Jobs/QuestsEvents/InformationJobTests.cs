using System.Reflection;
using Game.Tests.Support;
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
                // what the web view was given to post: the shop login, sent on to the notices page
                WebViewObject web = view.GetWebViewWindow().WebViewObject;
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                string url = (string)typeof(WebViewObject).GetField("lastPostUrl", flags).GetValue(web);
                string data = (string)typeof(WebViewObject).GetField("lastPostData", flags).GetValue(web);
                Assert.EndsWith(GameConstants.WebAPIHttpHost + "/shop/login/", url);
                Assert.EndsWith("&redirect_page=/shop_information/", data);
                // its close button closes it and gives the main UI back
                Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f));
                Assert.True(UIManager.MainUIVisible);
            }
            finally { FieldWorld.Leave(); UIManager.MainUIVisible = true; }
        }
    }
}

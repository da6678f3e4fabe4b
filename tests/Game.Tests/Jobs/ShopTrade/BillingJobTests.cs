using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class BillingJobTests
    {
        // buying gems: the web shop's add-gem button opens the gem page (the server stand-in's, after the web shop's login:
        // it takes no payment); its store purchase reaches the store billing, which this platform does not have: nothing is
        // bought, and the gems read again after the page closes are still none
        [Fact]
        public void GemPurchaseFromTheWebShopIsRefusedAndGrantsNoGems()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.WEB_SHOP);
                PaidShop.PaidShopWindow shop = null;
                Assert.True(FieldWorld.Run(() => (shop = Object.FindObjectOfType<PaidShop.PaidShopWindow>()) != null && shop.currentPage != null, 15f));
                Text gems = shop.transform.Find("Frame/Gem/Value").GetComponent<Text>();
                gems.text = string.Empty;

                Player.Click(shop.transform.Find("Frame/_addGemButton").gameObject);
                PaidShop.PaidShopWebViewWindow page = null;
                GameObject webView = null;
                Assert.True(FieldWorld.Run(() => (page = Object.FindObjectOfType<PaidShop.PaidShopWebViewWindow>()) != null
                    && (webView = GameObject.Find("WebViewObject")) != null, 5f));
                Garnorex.Plugin.WebView.WebViewPlugin shown = null;
                Assert.True(FieldWorld.Run(() => (shown = Garnorex.Plugin.WebView.WebViewPlugin.Shown) != null, 5f), "no page shown");
                Assert.Equal("ジェム購入 このサーバーでは決済できません。ジェムは購入されていません（未課金）。", shown.Text);
                // the gem page asks for a store purchase, as the web view reports a payment link
                webView.SendMessage("UrlLoading_GooglePayment", "googlepayment://avabel.gem.500:order");
                FieldWorld.Run(() => false, 1f);

                Player.Click(page.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => page == null && gems.text != string.Empty, 10f));
                Assert.Equal("0", gems.text);
                Player.Click(shop.transform.Find("Frame/_closeButton").gameObject);
                UGUI.YesNoDialog really = null;
                Assert.True(FieldWorld.Run(() => (really = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 5f));
                Player.Click(really.transform.Find("_yesButton").gameObject);
                Assert.True(FieldWorld.Run(() => shop == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class CampaignJobTests
    {
        // the campaign NPC (shop 30) lists the campaigns of its shop held now (Campaign.json) with the first in detail, who may
        // apply (対象) too; its 詳しく見る opens the campaign's page (its url, a page of the server stand-in) in the browser; its
        // apply, after the yes, applies it, and the refreshed list shows it applied
        [Fact]
        public void CampaignNpcAppliesTheHeldCampaignOfItsShop()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(172);
                global::UI.CampaignApplyWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<global::UI.CampaignApplyWindow>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal("冬のキャンペーン", window.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text);
                Assert.Contains("すべての冒険者に贈り物をお届けします。", window.transform.Find("_detailLabel").GetComponent<UILabel>().text);
                Assert.Contains("対象\n[FFFF00]2027/02/28までにチュートリアルを終えた方[-]", window.transform.Find("_detailLabel").GetComponent<UILabel>().text);
                int opened = Player.OpenedUrls.Count;
                Player.Click(window.transform.Find("UrlButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.OpenedUrls.Count == opened + 1, 5f), "詳しく見る opened nothing");
                Assert.Equal("http://www.game-info.example/campaign/7/", Player.OpenedUrls[opened]);
                var browser = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { Proxy = new System.Net.WebProxy("http://127.0.0.1:" + FieldWorld.Server.HttpPort), UseProxy = true });
                Assert.Contains("<h1>冬のキャンペーン</h1>", browser.GetStringAsync(Player.OpenedUrls[opened]).Result);
                Assert.True(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);
                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                OkWindowExec ok = null;
                Assert.True(FieldWorld.Run(() => (ok = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Player.Click(ok.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf && !window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled, 5f));
                // its close button ends the talk
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<global::UI.CampaignApplyControl>() == null, 5f), "the window did not close");
            }
            finally
            {
                var control = Object.FindObjectOfType<global::UI.CampaignApplyControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }

        // the unit (virtual currency) campaign desk (shop 31) lists the campaigns of VirtualCurrencyEvent held now; apply asks
        // first, then offers the campaign menu (address, apply, cancel), whose cancel gives the list back; close ends the talk
        [Fact]
        public void UnitCampaignNpcListsTheVirtualCurrencyCampaignsOpenToApply()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(173);
                UnitCampaignWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<UnitCampaignWindow>()) != null
                    && window.transform.Find("RightTitleLabel").GetComponent<UILabel>().text != "", 10f));
                Assert.Equal(("キャンペーン一覧", "コイン回収イベント"), (window.transform.Find("LeftTitleLabel").GetComponent<UILabel>().text, window.transform.Find("RightTitleLabel").GetComponent<UILabel>().text));
                Assert.Contains("コインを集めて景品と交換しましょう。", window.transform.Find("DetailPanel/DetailLabel").GetComponent<UILabel>().text);
                Assert.True(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);

                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the apply was not asked");
                Player.Click(sure.transform.Find("Yes").gameObject);
                UnitCampaignMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UnitCampaignMenu>()) != null, 5f), "no campaign menu");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_APPLY), menu.transform.Find("ApplyButton/Label").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && window.gameObject.activeSelf, 5f), "the list did not come back");

                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<UnitCampaignControl>() == null, 5f), "the list did not close");
            }
            finally
            {
                var control = Object.FindObjectOfType<UnitCampaignControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }

        // the unit campaign's address and application: Alice holds 25 of the campaign's coins (5001, 10 a lot; which a new
        // character has not); the campaign menu's address button takes the address typed (the input tapped, typed into and
        // submitted: its register button wakes), which the server keeps; its apply offers the lots the coins make (2), and
        // applying them the server takes 20 coins and counts the 2 lots, as the OK window says; the menu and the list then close
        [Fact]
        public void UnitCampaignRegistersTheAddressAndAppliesTwoLotsOfCoins()
        {
            FieldWorld.Enter();
            GameServer.BagItem coins = Items.ItemServer.Hold((5001, 25))[0];
            GameServer.Character alice = Items.ItemServer.Alice;
            try
            {
                NpcTalk.To(173);
                UnitCampaignWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<UnitCampaignWindow>()) != null
                    && window.transform.Find("RightTitleLabel").GetComponent<UILabel>().text != "", 10f));
                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);
                UnitCampaignMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UnitCampaignMenu>()) != null, 5f));

                Player.Click(menu.transform.Find("RegistCodeButton").gameObject);
                UnitCampaignRegistCode regist = null;
                Assert.True(FieldWorld.Run(() => (regist = Object.FindObjectOfType<UnitCampaignRegistCode>()) != null, 5f), "no address window");
                UIInput code = regist.transform.Find("CodeInput").GetComponent<UIInput>();
                Player.Click(code.gameObject);
                code.text = "alice-wallet-01";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                Assert.True(regist.transform.Find("OKButton").GetComponent<BoxCollider>().enabled);
                Player.Click(regist.transform.Find("OKButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the address was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_REGIST_SUCCESS), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal("alice-wallet-01", alice.UnitCampaignAddress);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => regist == null && menu.gameObject.activeSelf, 5f), "the menu did not come back");

                Player.Click(menu.transform.Find("ApplyButton").gameObject);
                UnitCampaignCountWindow count = null;
                Assert.True(FieldWorld.Run(() => (count = Object.FindObjectOfType<UnitCampaignCountWindow>()) != null && count.gameObject.activeInHierarchy, 5f), "no count window");
                Assert.Equal("2", count.transform.Find("CountInput/Input/Label").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(count.transform.Find("ApplyButton").gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the application was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_SUCCESS), "コイン回収イベント", 2), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(5, coins.Count);
                Assert.Equal(2, alice.UnitCampaignLots[12]);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => count == null && menu.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the menu did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && window.gameObject.activeSelf, 5f), "the list did not come back");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<UnitCampaignControl>() == null, 5f), "the list did not close");
            }
            finally
            {
                var control = Object.FindObjectOfType<UnitCampaignControl>();
                if (control != null) Object.Destroy(control.gameObject);
                alice.UnitCampaignAddress = "";
                alice.UnitCampaignLots.Clear();
                Items.ItemServer.Leave();
            }
        }
    }
}

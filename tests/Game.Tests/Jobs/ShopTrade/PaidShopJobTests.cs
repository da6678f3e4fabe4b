using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class PaidShopJobTests
    {
        // the web shop (main menu) reads the shop state, the account's gems and the gacha list from the web API and opens
        // on the pickup page; the account has paid nothing, so it holds no gems
        [Fact]
        public void WebShopOpensFromTheMenuOnThePickupPageWithTheGachaTheWebApiLists()
        {
            FieldWorld.Enter();
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.WEB_SHOP);
                Assert.NotNull(manager.GetComponent<PaidShop.PaidShopManager>());
                PaidShop.PaidShopWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PaidShop.PaidShopWindow>()) != null && window.currentPage != null, 15f));
                Assert.Equal(PaidShop.PaidShopCategory.Pickup, window.currentCategory);
                PaidShop.PaidShopIconBase icon = Assert.Single(window.currentPage.iconCells);
                Assert.Equal("Daily free gacha", icon.GetComponentsInChildren<Text>().Single(t => t.name == "_titleText").text);
                Assert.Equal("0", window.transform.Find("Frame/Gem/Value").GetComponent<Text>().text);
                // the gacha tapped opens its detail, whose free spin is used up today: its button cannot be pressed; the back
                // button closes the detail
                Player.Click(icon.gameObject);
                PaidShop.PaidShopDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<PaidShop.PaidShopDetailWindow>()) != null && detail.gameObject.activeInHierarchy, 5f), "no detail");
                Assert.Equal("Daily free gacha", detail.GetComponentsInChildren<Text>().First(t => t.name == "_titleText").text);
                PaidShop.PaidShopGachaButton spin = Assert.Single(detail.GetComponentsInChildren<PaidShop.PaidShopGachaButton>());
                Assert.Equal(StringTable.GetStringTable(5939), spin.spinText.text);
                Assert.False(spin.button.interactable);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(window.transform.Find("Frame/_closeButton").gameObject);
                Assert.True(FieldWorld.Run(() => !detail.gameObject.activeSelf && window.interactable, 5f), "the detail did not close");
                // the equipment category's gacha page lists the gem gacha with its price; its detail's spin asks for the 30 gems
                // the account lacks (nothing is spun), and no goes back to the detail
                Player.Click(window.transform.Find("Category/EquipGacha").gameObject);
                Assert.True(FieldWorld.Run(() => window.currentCategory == PaidShop.PaidShopCategory.EquipGacha, 5f), "no gacha page");
                FieldWorld.Run(() => false, 0.5f);
                PaidShop.PaidShopIconBase equip = Assert.Single(window.currentPage.iconCells);
                Assert.Equal("Equipment", window.currentPage.GetComponentsInChildren<Text>().First(t => t.name == "_titleText").text);
                Assert.Equal("Equipment gacha", equip.GetComponentsInChildren<Text>().Single(t => t.name == "_titleText").text);
                Assert.Equal("30", equip.GetComponentsInChildren<Text>().Single(t => t.name == "_priceText").text);
                Player.Click(equip.gameObject);
                Assert.True(FieldWorld.Run(() => detail.gameObject.activeInHierarchy, 5f), "no gacha detail");
                FieldWorld.Run(() => false, 0.5f);
                spin = Assert.Single(detail.GetComponentsInChildren<PaidShop.PaidShopGachaButton>());
                Assert.Equal("30", spin.priceText.text);
                Player.Click(spin.gameObject);
                UGUI.YesNoDialog shortage = null;
                Assert.True(FieldWorld.Run(() => (shortage = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 5f), "no gem shortage");
                Assert.StartsWith("追加で30ジェムが必要です。", shortage.transform.Find("_messageText").GetComponent<Text>().text);
                Player.Click(shortage.transform.Find("_noButton").gameObject);
                Assert.True(FieldWorld.Run(() => shortage == null, 5f));
                Assert.Equal("0", window.transform.Find("Frame/Gem/Value").GetComponent<Text>().text);
                // its lineup lists the gacha's prizes and shows the first one's name and description; close gives the detail back
                Player.Click(detail.GetComponentsInChildren<Button>().Single(b => b.name == "_lineupButton").gameObject);
                ShopLineup.ShopLineupWindow lineup = null;
                Assert.True(FieldWorld.Run(() => (lineup = Object.FindObjectOfType<ShopLineup.ShopLineupWindow>()) != null && lineup.transform.Find("Base/Detail/ItemBar/NameText").GetComponent<Text>().text != "", 5f), "no lineup");
                Assert.Equal("Equipment gacha" + StringTable.GetStringTable(StringTable.TableData.ACGOP_SET_35), lineup.transform.Find("Base/TitleText").GetComponent<Text>().text);
                Assert.Equal(new[] { "ブロンズソード", "ポーション" }, lineup.transform.Find("Base/Bars/Content").GetComponentsInChildren<ShopLineup.ShopLineupItemBar>().Select(b => b.ItemNameText.text));
                Assert.Equal("ブロンズソード", lineup.transform.Find("Base/Detail/ItemBar/NameText").GetComponent<Text>().text);
                Assert.StartsWith("青銅の剣", lineup.transform.Find("Base/Detail/DescPanel/DescText").GetComponent<Text>().text);
                Player.Click(lineup.transform.Find("Base/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => lineup == null && detail.gameObject.activeInHierarchy, 5f), "the lineup did not close");
                Player.Click(window.transform.Find("Frame/_closeButton").gameObject);
                Assert.True(FieldWorld.Run(() => !detail.gameObject.activeSelf && window.interactable, 5f), "the gacha detail did not close");
                // its close button gives the field back
                Player.Click(window.transform.Find("Frame/_closeButton").gameObject);
                UGUI.YesNoDialog really = null;
                Assert.True(FieldWorld.Run(() => (really = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 5f));
                Player.Click(really.transform.Find("_yesButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f));
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

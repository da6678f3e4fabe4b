using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class NpcShopJobTests
    {
        // the item shop NPC (101, shop 1004): "buy" lists the shop's goods, the potion at its price; buying one with the new
        // character's 0 G sends BUY_ITEM, which the server refuses, and the refusal is shown
        [Fact]
        public void ItemShopNpcSellsThePotionAndTheServerRefusesItForWantOfMoney()
        {
            FieldWorld.Enter();
            ItemServer.Alice.Money = 0;   // a new character's money (a job tested before may have left Alice some)
            ShopWindowManager shop = null;
            try
            {
                FieldNpc.Talk(101);
                FieldNpc.ReadToTheEnd();
                ShopBuySellSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null, 5f));
                shop = Object.FindObjectOfType<ShopWindowManager>();
                FieldWorld.Tap(select.transform.Find("ButtonBuy").gameObject);
                Assert.True(FieldWorld.Run(() => shop.IsLoadComplete && Object.FindObjectsOfType<ShopItemBar>().Length > 0, 10f));
                ShopItemBar bar = Object.FindObjectsOfType<ShopItemBar>().Single(b => b.m_NameInput.GetComponent<UILabel>().text == "ポーション");
                Assert.Equal("50G", bar.m_PriceInput.GetComponent<UILabel>().text);
                // the first goods are chosen: the count window prices one and shows the money held
                UILabel price = shop.BuyDetailMenu.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_PriceLabel");
                Assert.True(FieldWorld.Run(() => price.text == "50G", 5f));
                Assert.Equal("0G", shop.BuyDetailMenu.transform.Find("MoneyLabel").GetComponent<UILabel>().text);

                Player.Click(shop.BuyDetailMenu.transform.Find("OKButton").gameObject);
                StStallBuyConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallBuyConfirmWindow>()) != null, 5f));
                Assert.Equal("50G", confirm.transform.Find("PriceLabel").GetComponent<UILabel>().text);
                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.Click(confirm.transform.Find("YesButton").gameObject);
                OKWindow refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => System.Array.IndexOf(before, w) < 0)) != null, 5f));
                string refused = refusal.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(shop.m_TextDict[(int)ShopWindowManager.TEXT_KEY.BUY_DIALOG_FAIL_MSG], refused);
                Assert.NotEmpty(refused);
                Player.RunFrames(2);
                Player.Click(refusal.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => refusal == null && !shop.IsBuyWait(), 5f));
            }
            finally
            {
                if (shop != null) shop.CloseAll();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }

        // the weapon shop NPC (125, shop 1001) sells its first goods, the sword, for 300 G; the sword comes fresh (+1), so the sell
        // list, with the options as they are at first (強化済みを非表示 on: only equipment never upgraded), lists it for sale
        [Fact]
        public void WeaponShopNpcSellsTheSwordWhichTheSellListThenOffers()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            ItemServer.Alice.Money = 300;
            ShopWindowManager shop = null;
            try
            {
                FieldNpc.Talk(125);
                FieldNpc.ReadToTheEnd();
                ShopBuySellSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null, 5f));
                shop = Object.FindObjectOfType<ShopWindowManager>();
                FieldWorld.Tap(select.transform.Find("ButtonBuy").gameObject);
                ShopCategorySelectWindow category = null;
                Assert.True(FieldWorld.Run(() => (category = Object.FindObjectOfType<ShopCategorySelectWindow>()) != null && category.gameObject.activeInHierarchy, 5f));
                FieldWorld.Tap(category.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => shop.IsLoadComplete && Object.FindObjectsOfType<ShopItemBar>().Length > 0, 10f));
                UILabel price = shop.BuyDetailMenu.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_PriceLabel");
                Assert.True(FieldWorld.Run(() => price.text == "300G", 5f));
                Player.Click(shop.BuyDetailMenu.transform.Find("OKButton").gameObject);
                StStallBuyConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallBuyConfirmWindow>()) != null, 5f));
                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.Click(confirm.transform.Find("YesButton").gameObject);
                OKWindow bought = null;
                Assert.True(FieldWorld.Run(() => (bought = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => System.Array.IndexOf(before, w) < 0)) != null, 5f));
                Assert.Equal((2001, 1, 0), (ItemServer.Alice.Bag.Single().No, ItemServer.Alice.Bag.Single().Upgrade, ItemServer.Alice.Money));
                Player.RunFrames(2);
                Player.Click(bought.transform.Find("OKButton").gameObject);

                // the buy list's close, the categories' close, then sell: the sword is offered
                Assert.True(FieldWorld.Run(() => bought == null && !shop.IsBuyWait(), 5f));
                FieldWorld.Tap(shop.MainBuyMenu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => category.gameObject.activeInHierarchy, 5f));
                FieldWorld.Tap(category.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy, 5f));
                FieldWorld.Tap(select.transform.Find("ButtonSell").gameObject);
                Assert.True(shop.IsNoUpgradeItemCheck);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<ShopItemBar>().Any(b => b.name == "BagItemBar:0" && b.gameObject.activeInHierarchy && b.m_ItemNo == 2001), 10f), "the sword was not offered");
            }
            finally
            {
                if (shop != null) shop.CloseAll();
                ItemServer.Alice.Money = 0;
                FieldWorld.Leave();
            }
        }

        // selling at the item shop NPC (101): the bag's 3 potions chosen (all of the stack at a tap, as the shop's option of
        // no count asked is on at first), sold: SEL_ITEM pays their sell
        // price (10 G each), the money shown after it is the server's, and the potions are gone from the server's bag; the bag
        // button turns the list to the warehouse's items
        [Fact]
        public void ItemShopNpcBuysTheBagsPotionsForTheirSellPrice()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3));
            lock (ItemServer.Alice.Garage) ItemServer.Alice.Garage.Add(new GameServer.BagItem { Uid = ItemServer.Alice.NewItemUid(), No = 1001, Count = 2 });
            ItemServer.Alice.Money = 0;
            ShopWindowManager shop = null;
            try
            {
                FieldNpc.Talk(101);
                FieldNpc.ReadToTheEnd();
                ShopBuySellSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null, 5f));
                shop = Object.FindObjectOfType<ShopWindowManager>();
                FieldWorld.Tap(select.transform.Find("ButtonSell").gameObject);
                ShopItemBar potion = null;
                Assert.True(FieldWorld.Run(() => (potion = Object.FindObjectsOfType<ShopItemBar>().FirstOrDefault(b => b.name == "BagItemBar:0" && b.gameObject.activeInHierarchy)) != null, 10f));
                FieldWorld.Tap(potion.gameObject);
                ShopSellSelectWindow sell = Object.FindObjectOfType<ShopSellSelectWindow>();
                Assert.True(FieldWorld.Run(() => sell.transform.Find("OKButton").gameObject.activeInHierarchy, 5f));
                Assert.Null(Object.FindObjectsOfType<ShopSellItemCountWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy));
                Player.Click(sell.transform.Find("OKButton").gameObject);
                ShopSellConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectsOfType<ShopSellConfirmWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 5f));
                Player.Click(confirm.transform.Find("ButtonOk").gameObject);
                UILabel money = sell.transform.Find("m_MyMoneyLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => money.text == "30G ", 10f), money.text);
                Assert.Equal(30, ItemServer.Alice.Money);
                Assert.Empty(ItemServer.Alice.Bag);

                // the bag button turns the list to the warehouse's items (2 potions kept there), and back
                Transform bagButton = sell.transform.Find("BagButton");
                Assert.Equal(shop.m_TextDict[73], bagButton.Find("Label").GetComponent<UILabel>().text);
                Player.Click(bagButton.gameObject);
                Assert.True(FieldWorld.Run(() => bagButton.Find("Label").GetComponent<UILabel>().text == shop.m_TextDict[74]
                    && Object.FindObjectsOfType<ShopItemBar>().Any(b => b.name == "BagItemBar:0" && b.gameObject.activeInHierarchy && b.m_ItemNo == 1001 && b.m_Count == 2), 10f), "the warehouse was not listed");
                Player.Click(bagButton.gameObject);
                Assert.True(FieldWorld.Run(() => bagButton.Find("Label").GetComponent<UILabel>().text == shop.m_TextDict[73], 5f));
            }
            finally
            {
                if (shop != null) shop.CloseAll();
                lock (ItemServer.Alice.Garage) ItemServer.Alice.Garage.Clear();
                ItemServer.Alice.Money = 0;
                FieldWorld.Leave();
            }
        }
    }
}

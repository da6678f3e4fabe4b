using System.Linq;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemBagJobTests
    {
        // the bag from the main menu: its sort pull-down's カテゴリー順 lists the potion before the jelly got first, 入手順 the
        // jelly first again; the potion's bar, its detail's use button, yes: the server uses one up and heals; the
        // consumables' category lists the potion
        [Fact]
        public void UsingAPotionFromTheBagHealsAndTheBagListsOneLess()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7), (1001, 3));
            ItemServer.Alice.Hp = 40;
            try
            {
                ItemBagWindow bag = OpenBag(2);
                Assert.Equal("2/100", bag.transform.Find("m_FrameLabel").GetComponent<UILabel>().text);
                foreach (var (sort, listed) in new[] { ("カテゴリー順", new[] { 1001, 4001 }), ("入手順", new[] { 4001, 1001 }) })
                {
                    Player.Click(bag.transform.Find("SortButton").gameObject);
                    CategoryBar bar = null;
                    Assert.True(FieldWorld.Run(() => (bar = bag.GetComponentsInChildren<CategoryBar>().FirstOrDefault(c => c.CategoryName == sort)) != null, 5f));
                    Player.Click(bar.gameObject);
                    Assert.True(FieldWorld.Run(() => !Object.FindObjectOfType<ItemDetailWindow>().IsUseClick && Listed(bag).SequenceEqual(listed), 5f), sort);
                }
                ItemDetailWindow detail = ClickBar(bag, held[1].Uid);
                Player.Click(detail.transform.Find("UseButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                // the potion (30 HP) was used: 2 left, HP 70
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(2, held[1].Count);
                Assert.Equal(70, ItemServer.Alice.Hp);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => !bag.IsUseClick && bag.GetItemBagInfos().Any(b => b.itemNo == 1001 && b.itemCount == 2), 10f));

                // the consumables' category (消費) lists the potion only
                Player.Click(bag.transform.Find("CategoryButton").gameObject);
                CategoryBar use = null;
                Assert.True(FieldWorld.Run(() => (use = bag.GetComponentsInChildren<CategoryBar>(true).FirstOrDefault(c => c.CategoryNo == 1)) != null, 5f));
                Player.Click(use.gameObject);
                Assert.True(FieldWorld.Run(() => !bag.IsUseClick && Listed(bag).SequenceEqual(new[] { 1001 }), 5f), "the consumables were not listed");
                FieldWorld.Run(() => false, 0.3f);

                // its close button ends the job
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && ItemBagUIManager.m_inst == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // at full HP the potion is not used: the code's own message, no request
        [Fact]
        public void APotionAtFullHpIsNotUsed()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((1001, 3));
            try
            {
                ItemBagWindow bag = OpenBag(1);
                ItemDetailWindow detail = ClickBar(bag, held[0].Uid);
                Player.Click(detail.transform.Find("UseButton").gameObject);
                OkWindowExec full = null;
                Assert.True(FieldWorld.Run(() => (full = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Null(Object.FindObjectOfType<YesNoExec>());
                Assert.Equal(3, held[0].Count);
                Player.Click(full.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => full == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the bag's shop button: the choice of the AC shop's expansion items (the settings' ACShopItemIdBagFrame 5110 and
        // ACShopItemIdBagWeight 5111); the frame item, not held: the shop's dialog shows the product of inventory_expand with its
        // price and the account's 0 coins; buy: the client's own coin question; no, back: the bag again, usable
        [Fact]
        public void TheBagsShopButtonOffersTheFrameItemForCoinsTheAccountLacks()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3));
            try
            {
                ItemBagWindow bag = OpenBag(1);
                Player.Click(bag.transform.Find("ShopButton").gameObject);
                BagItemBuySelectWindow choice = null;
                Assert.True(FieldWorld.Run(() => (choice = Object.FindObjectOfType<BagItemBuySelectWindow>()) != null, 5f));
                Assert.False(bag.gameObject.activeSelf);
                Assert.Equal("所持枠を増やす", choice.transform.Find("titleLabel").GetComponent<UILabel>().text);
                Assert.Equal("[ffff00]所持枠拡張チケット", choice.transform.Find("BagExpandItemButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("[ffff00]重量拡張チケット", choice.transform.Find("WeightExpandItemButton/Label").GetComponent<UILabel>().text);
                Player.Click(choice.transform.Find("BagExpandItemButton").gameObject);

                AcShopItemBuyDialog dialog = AcShopBuy.Shows<AcShopItemBuyDialog>("所持枠拡張チケット", 300);
                Assert.Equal("バッグの所持枠を広げる。所持枠が150になります。\n", dialog.transform.Find("m_BuyItemDetailLabel").GetComponent<UILabel>().text);
                AcShopBuy.AsksForCoinsAndGoesBack(dialog);

                Assert.True(FieldWorld.Run(() => dialog == null && Object.FindObjectOfType<AcShopItemBuyMenu>() == null && bag.gameObject.activeSelf
                    && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal("1/100", bag.transform.Find("m_FrameLabel").GetComponent<UILabel>().text);
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && ItemBagUIManager.m_inst == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the shop button with the frame item held: the shop asks to use it; yes: the server uses it up, told, and the bag's
        // frames come to Consts BagLimitBase + BagLimitExtendMax (150)
        [Fact]
        public void TheBagsShopButtonUsesAHeldFrameItem()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3), (5110, 1));
            try
            {
                ItemBagWindow bag = OpenBag(2);
                Player.Click(bag.transform.Find("ShopButton").gameObject);
                BagItemBuySelectWindow choice = null;
                Assert.True(FieldWorld.Run(() => (choice = Object.FindObjectOfType<BagItemBuySelectWindow>()) != null, 5f));
                Player.Click(choice.transform.Find("BagExpandItemButton").gameObject);

                YesNoExec use = null;
                Assert.True(FieldWorld.Run(() => (use = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Assert.Equal("所持枠を増やす", use.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.EndsWith("\n\n所持枠拡張チケット", use.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(use.transform.Find("Yes").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal("「所持枠拡張チケット」を使いました。", done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => bag.gameObject.activeSelf && !bag.IsUseClick && bag.GetItemBagInfos().Length == 1, 10f));
                Assert.Equal("1/150", bag.transform.Find("m_FrameLabel").GetComponent<UILabel>().text);
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && ItemBagUIManager.m_inst == null, 5f));
            }
            finally
            {
                ItemServer.Alice.BagFrames = 0;
                ItemServer.Leave();
            }
        }

        // the items of the bars shown
        static int[] Listed(ItemBagWindow bag)
        {
            return bag.GetComponentsInChildren<ItemInfoBar>().Where(b => b.gameObject.activeSelf && b.GetComponent<Collider>().enabled).Select(b => b.Bag.itemNo).ToArray();
        }

        // the detail's lock, yes: the server keeps the potion locked, and the result says it was locked
        [Fact]
        public void LockingAPotionOfTheBagIsKeptAndSaidLocked()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((1001, 3));
            try
            {
                ItemBagWindow bag = OpenBag(1);
                ItemDetailWindow detail = ClickBar(bag, held[0].Uid);
                Player.Click(detail.transform.Find("ItemLockButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.True(held[0].Locked);
                Assert.Equal("「ポーション」をロックしました。", done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => done == null && bag.gameObject.activeSelf, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        internal static ItemBagWindow OpenBag(int items)
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
            ItemBagWindow bag = null;
            Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == items && !bag.IsUseClick, 10f));
            return bag;
        }

        internal static ItemDetailWindow ClickBar(ItemBagWindow bag, long uid)
        {
            ItemInfoBar bar = null;
            Assert.True(FieldWorld.Run(() => (bar = bag.GetComponentsInChildren<ItemInfoBar>().FirstOrDefault(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == uid)) != null, 5f));
            Player.Click(bar.gameObject);
            ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
            Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
            return detail;
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class StreetStallJobTests
    {
        // the street stall NPC (106): buy, newest goods lists the displays two other players put up on the server, each at its
        // own stall, Nina's potions and Omar's sword, with their names (the plain sword's as the bag names it) and prices; Nina's
        // lot of 5 potions is bought for the price shown, 60 G, with 500 G held: Nina gets it less the stall's 5 % (Consts
        // AuctionCommission) and the potions go into the bag, which the stall says; then Omar's sword, for 400 G, paid to Omar
        [Fact]
        public void StreetStallNpcListsTwoSellersDisplaysAndBuysEachFromItsSeller()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (short level, int money) before = (alice.Level, alice.Money);
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            alice.Money = 500;
            ItemServer.Hold();
            // what other players do: Nina puts up 5 potions at 60 G, then Omar a fresh sword (level 1) at 400 G
            using var nina = new OtherPlayer("Nina", 20);
            using var omar = new OtherPlayer("Omar", 20);
            GameServer.Character seller = nina.Character;
            GameServer.Character[] sellers = { seller, omar.Character };
            nina.Send(new AuctionUploadRequest(false, seller.Give(1001, 5).Uid, 5, 60, null, null, "", null));
            Assert.True(FieldWorld.Run(() => seller.Displays.Count == 1, 10f), "Nina's display was not made");
            omar.Send(new AuctionUploadRequest(false, sellers[1].Give(2001, 1).Uid, 1, 400, null, null, "", null));
            Assert.True(FieldWorld.Run(() => sellers[1].Displays.Count == 1, 10f), "Omar's display was not made");
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                StStallBuyItemBar sword = NewGoods(select, 2).Single(b => b.GetItem().item_no == 2001);
                // a plain sword, named as the bag names it: no weapon type, its level (a fresh one's, 1)
                Assert.True(FieldWorld.Run(() => sword.transform.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_NameInput").text == "ブロンズソード Lv1", 5f));
                Assert.Equal("[FFFFFF]400G", sword.transform.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_PriceLabelObj").text);

                // the detail shows the newest display (the sword) first, then the potions' tapped
                StStallBuyDetailWindow detail = Object.FindObjectOfType<StStallBuyDetailWindow>();
                UILabel sellerName = detail.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_SellerLabel");
                UILabel itemName = detail.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_NameLabel");
                Assert.True(FieldWorld.Run(() => sellerName.text == "Omar" && itemName.text == "ブロンズソード Lv1", 5f));
                Player.Click(Bars().Single(b => b.GetItem().item_no == 1001).gameObject);
                Assert.True(FieldWorld.Run(() => sellerName.text == "Nina" && itemName.text.StartsWith("ポーション"), 5f));
                Player.RunFrames(2);
                Assert.Equal("[FFFFFF]60G", detail.transform.Find("TotalPriceLabel").GetComponent<UILabel>().text);
                Assert.Matches("^ポーション.*を5個購入しました。\n$", Buy(detail));
                Assert.Equal((440, 57, 0), (alice.Money, seller.Money, sellers[1].Money));
                Assert.Equal((1001, 5), (alice.Bag.Single().No, alice.Bag.Single().Count));
                Assert.Empty(seller.Displays);

                // the stall's menu again: the newest goods list the sword alone, which is bought from Omar
                Assert.Equal(2001, NewGoods(select, 1).Single().GetItem().item_no);
                detail = Object.FindObjectOfType<StStallBuyDetailWindow>();
                Assert.True(FieldWorld.Run(() => detail.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_SellerLabel").text == "Omar", 5f));
                Player.RunFrames(2);
                Assert.Matches("^ブロンズソード Lv1を1個購入しました。\n$", Buy(detail));
                Assert.Equal((40, 57, 380), (alice.Money, seller.Money, sellers[1].Money));
                Assert.Equal(1, alice.Bag.Single(b => b.No == 2001).Count);
                Assert.Empty(sellers[1].Displays);
            }
            finally
            {
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                foreach (GameServer.Character c in sellers) lock (c.Displays) c.Displays.Clear();
                (alice.Level, alice.Money) = before;
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the street stall NPC (106): sell, a free place of the own stall, a normal sale: the bag's items to sell, once they list
        // the potion
        static StStallSellSelectWindow OpenTheSaleBag(out StStallSelectWindow select, out StStallSellCheckWindow check)
        {
            FieldNpc.Talk(106);
            FieldNpc.ReadToTheEnd();
            StStallSelectWindow selectWindow = null;
            Assert.True(FieldWorld.Run(() => (selectWindow = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
            select = selectWindow;
            Player.Click(select.transform.Find("SellButton").gameObject);
            StStallSellCheckWindow checkWindow = null;
            Assert.True(FieldWorld.Run(() => (checkWindow = Object.FindObjectOfType<StStallSellCheckWindow>()) != null && ConnectingDialogBase.Inst == null
                && checkWindow.GetComponentsInChildren<StStallBuyItemBar>().Length > 0, 10f));
            check = checkWindow;
            Player.Click(check.GetComponentsInChildren<StStallBuyItemBar>()[0].gameObject);
            StStallSellTypeSelectWindow type = null;
            Assert.True(FieldWorld.Run(() => (type = Object.FindObjectOfType<StStallSellTypeSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
            Player.Click(type.transform.Find("SellButton").gameObject);
            StStallSellSelectWindow bag = null;
            Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<StStallSellSelectWindow>()) != null && ConnectingDialogBase.Inst == null && Potion(bag) != null, 10f));
            return bag;
        }

        // the potion's bar in the bag's items to sell
        static ItemBarBase Potion(StStallSellSelectWindow bag)
        {
            return bag.GetComponentsInChildren<ItemBarBase>().FirstOrDefault(b => !b.IsNoneBar && b.ItemInfo.itemNo == 1001);
        }

        // the stall menu's buy, then its newest goods: the list's bars, once it shows that many
        static StStallBuyItemBar[] NewGoods(StStallSelectWindow select, int count)
        {
            Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy, 5f));
            Player.Click(select.transform.Find("BuyButton").gameObject);
            StStallBuySearchSelectWindow search = null;
            Assert.True(FieldWorld.Run(() => (search = Object.FindObjectOfType<StStallBuySearchSelectWindow>()) != null && search.gameObject.activeInHierarchy, 5f));
            Player.Click(search.transform.Find("NewButton").gameObject);
            Assert.True(FieldWorld.Run(() => Bars().Length == count && !StreetStallManager.inst.IsUpdateSearchTask, 10f), "the newest goods did not list " + count);
            return Bars();
        }

        static StStallBuyItemBar[] Bars()
        {
            return Object.FindObjectsOfType<StStallBuyItemBar>().Where(b => b.gameObject.activeInHierarchy && !b.IsItemNone).ToArray();
        }

        // the detail's display bought: its OK, the confirmation's yes; the stall's answer told, and its OK; the answer's text
        static string Buy(StStallBuyDetailWindow detail)
        {
            Player.Click(detail.transform.Find("OKButton").gameObject);
            StStallBuyConfirmWindow confirm = null;
            Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallBuyConfirmWindow>()) != null, 5f));
            OKWindow[] shown = Object.FindObjectsOfType<OKWindow>();
            Player.Click(confirm.transform.Find("YesButton").gameObject);
            OKWindow bought = null;
            Assert.True(FieldWorld.Run(() => (bought = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => System.Array.IndexOf(shown, w) < 0)) != null, 5f));
            Player.RunFrames(2);
            string answer = bought.transform.Find("Message").GetComponent<UILabel>().text;
            Player.Click(bought.transform.Find("OKButton").gameObject);
            return answer;
        }

        // the street stall NPC (106): sell lists the own stall's displays; a plain sword put up (no level built on it) is named
        // as the bag names it
        [Fact]
        public void StreetStallNpcListsTheOwnDisplayedSwordByItsName()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            ItemServer.Hold();
            lock (alice.Displays) alice.Displays.Add(new GameServer.StallDisplay { No = 980001, ItemNo = 2001, Uid = 980002, FirstCount = 1, Count = 1, Price = 400 });
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                Player.Click(select.transform.Find("SellButton").gameObject);
                StStallSellCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<StStallSellCheckWindow>()) != null && ConnectingDialogBase.Inst == null
                    && check.GetComponentsInChildren<StStallBuyItemBar>().Length > 0, 10f));
                Player.RunFrames(2);
                StStallBuyItemBar sword = check.GetComponentsInChildren<StStallBuyItemBar>()[0];
                Assert.Equal("ブロンズソード", sword.NameLabel.text);
                Assert.Equal("1", sword.ItemCountLabel.text);
            }
            finally
            {
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Level = level;
                lock (alice.Displays) alice.Displays.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the street stall NPC (106): sell, a free place, a normal sale, with the stall's new sort/filter on (Consts
        // UseNewSortFilter_StreetStallSell, which the data leaves off): the bag's potions listed under all, then the pull-down's
        // sort/filter and its window's close, which applies what it shows (every kind): the filtered list shows the potions
        [Fact]
        public void StreetStallSellListsTheBagsItemsAfterTheFirstSortFilter()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            ItemServer.Hold((1001, 5));
            ConstData consts = GlobalResources.instance.constData;
            ConstElement[] elements = consts.elements;
            consts.elements = elements.Append(new ConstElement { const_name = GameConstants.USE_NEW_SORT_FILTER_STSTALL_SELL, value = new[] { "1", "", "" } }).ToArray();
            try
            {
                StStallSellSelectWindow bag = OpenTheSaleBag(out _, out _);

                Transform pullDown = bag.transform.Find("PullDownButton");
                Player.Click(pullDown.Find("Button").gameObject);
                Player.Click(pullDown.Find("List/Grid/7_pullDownObj").gameObject);
                ItemSortFilterWindow sortFilter = null;
                Assert.True(FieldWorld.Run(() => (sortFilter = Object.FindObjectOfType<ItemSortFilterWindow>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(sortFilter.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => sortFilter == null && bag.gameObject.activeInHierarchy && Potion(bag) != null, 5f), "the sorted list shows no potion");
            }
            finally
            {
                consts.elements = elements;
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Level = level;
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the street stall NPC (106): sell, a free place of the own stall, a normal sale, the bag's 5 potions (the test's), the
        // count taken down to 3, 70 G typed and confirmed: the server keeps the display and the 3 potions leave the bag; the
        // sale is said with the item's name and count, and the own stall then lists the display; taken back, the potions
        // return to the bag
        [Fact]
        public void StreetStallNpcPutsTheBagsPotionsUpForSaleListsTheDisplayTheServerKeepsAndTakesItBack()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            ItemServer.Hold((1001, 5));
            try
            {
                StStallSelectWindow select;
                StStallSellCheckWindow check;
                StStallSellSelectWindow bag = OpenTheSaleBag(out select, out check);
                Player.Click(Potion(bag).gameObject);

                StStallInputWindow input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<StStallInputWindow>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal("5", input.transform.Find("CountInput/Input/Label").GetComponent<UILabel>().text);
                Player.Click(input.transform.Find("CountInput/DownButton").gameObject);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(input.transform.Find("CountInput/DownButton").gameObject);
                Assert.Equal("3", input.transform.Find("CountInput/Input/Label").GetComponent<UILabel>().text);
                // no price typed yet: the OK button is off, a tap on it confirms nothing
                Assert.False(input.transform.Find("OKButton").GetComponent<BoxCollider>().enabled);
                Player.Click(input.transform.Find("OKButton").gameObject);
                FieldWorld.Run(() => false, 0.2f);
                Assert.True(input.gameObject.activeInHierarchy);
                Assert.DoesNotContain(Object.FindObjectsOfType<StStallSellConfirmWindow>(), w => w.gameObject.activeInHierarchy);
                UIInput price = input.transform.Find("PriceKeyInput").GetComponent<UIInput>();
                price.selected = true;
                price.text = "70";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                Player.Click(input.transform.Find("OKButton").gameObject);
                StStallSellConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallSellConfirmWindow>()) != null, 10f));
                Assert.Equal("[FFFFFF]70G", confirm.transform.Find("PriceInputLabel").GetComponent<UILabel>().text);
                Player.RunFrames(2);
                Player.Click(confirm.transform.Find("OKButton").gameObject);

                OKWindowWithFrame sold = null;
                Assert.True(FieldWorld.Run(() => (sold = Object.FindObjectOfType<OKWindowWithFrame>()) != null, 10f));
                GameServer.StallDisplay display = Assert.Single(alice.Displays);
                Assert.Equal((1001, 3, 70), (display.ItemNo, display.Count, display.Price));
                Assert.Equal((1001, 2), (alice.Bag.Single().No, alice.Bag.Single().Count));
                Assert.Equal("出品完了", sold.TitleLabel.text);

                Player.Click(sold.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => sold == null && select.gameObject.activeSelf, 5f));
                Player.Click(select.transform.Find("SellButton").gameObject);
                Assert.True(FieldWorld.Run(() => check.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && check.GetComponentsInChildren<StStallBuyItemBar>()[0].NameLabel.text == "ポーション", 10f));
                Assert.Equal("3", check.GetComponentsInChildren<StStallBuyItemBar>()[0].ItemCountLabel.text);

                // the display taken back: the server returns the potions to the bag, which the return window says
                Player.Click(check.GetComponentsInChildren<StStallBuyItemBar>()[0].gameObject);
                StStallSellCancelWindow cancel = null;
                Assert.True(FieldWorld.Run(() => (cancel = Object.FindObjectOfType<StStallSellCancelWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(5);
                Player.Click(cancel.transform.Find("OKButton").gameObject);
                StStallReturnItemWindow returned = null;
                Assert.True(FieldWorld.Run(() => (returned = Object.FindObjectOfType<StStallReturnItemWindow>()) != null, 10f));
                Assert.Empty(alice.Displays);
                Assert.Equal((1001, 5), (alice.Bag.Single().No, alice.Bag.Single().Count));
                Player.RunFrames(2);
                string message = returned.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StreetStallManager.inst.m_TextDict[60], message);
                Assert.NotEmpty(message);
                Player.Click(returned.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => returned == null && check.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(check.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeSelf, 5f));
                Player.Click(select.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => StreetStallManager.inst == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Level = level;
                lock (alice.Displays) alice.Displays.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }
    }
}

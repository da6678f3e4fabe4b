using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class SyvoDexJobTests
    {
        // the market navigator NPC (179) opens the market menu; "deposit" shows the market box the server reports: no
        // place in use of its 20, and the character's bag to deposit from (3 slime jellies, the test's); the jellies chosen
        // and sent go one a place into the box the server keeps: the row stays chosen, so sending three times takes the
        // three (3 places in use, the bag empty); the box lists each, and one taken back returns to the bag
        [Fact]
        public void MarketNpcDepositShowsTheMarketBoxTheServerKeepsTakesTheItemSentInAndGivesItBack()
        {
            FieldWorld.Enter();
            GameServer.BagItem jelly = ItemServer.Hold((4001, 3))[0];
            lock (ItemServer.Alice.Garage) ItemServer.Alice.Garage.Add(new GameServer.BagItem { Uid = ItemServer.Alice.NewItemUid(), No = 1001, Count = 1 });
            SyvoDexDepositWindow window = null;
            try
            {
                FieldNpc.Talk(179);
                FieldNpc.ReadToTheEnd();
                SyvoDexSelectWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.SyvoDexUi6026), menu.transform.Find("DepositButton/Label").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("DepositButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<SyvoDexDepositWindow>()) != null
                    && window.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "m_LimitLabel" && l.text == "20"), 10f));
                UILabel used = window.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_UseSlotLabel");
                Assert.Equal("0", used.text);
                Assert.Equal(1, SyvoDexUIManager.inst.GetItemBagInfosCount(SyvoDexUIManager.ItemKind.ALL));

                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 5f));
                Player.Click(window.GetComponentsInChildren<ItemInfoBar>().First(b => b.Bag.itemUniqueNo == jelly.Uid).gameObject);
                for (int sent = 1; sent <= 3; sent++)
                {
                    Player.Click(window.transform.Find("SendButton").gameObject);
                    Assert.True(FieldWorld.Run(() => used.text == sent.ToString() && !SyvoDexUIManager.inst.IsWait, 10f), "sent " + sent);
                    Assert.Null(Object.FindObjectOfType<OkWindowExec>());
                }
                Assert.Equal(0, SyvoDexUIManager.inst.GetItemBagInfosCount(SyvoDexUIManager.ItemKind.ALL));
                Assert.Equal(new[] { 4001, 4001, 4001 }, ItemServer.Alice.SyvoDex.Select(b => b.No * b.Count));
                Assert.Empty(ItemServer.Alice.Bag);

                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));

                // "take back" lists the jelly the box keeps; taken back, it leaves the box for the bag, where the deposit
                // window finds it again
                Player.Click(menu.transform.Find("RetrieveButton").gameObject);
                SyvoDexRetrieveWindow retrieve = null;
                Assert.True(FieldWorld.Run(() => (retrieve = Object.FindObjectOfType<SyvoDexRetrieveWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                string name = GlobalResources.instance.itemData.find(4001).jpName;
                Assert.True(FieldWorld.Run(() => retrieve.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "rightTtitleLabel").text == name, 5f));
                Assert.NotEmpty(name);
                Assert.Equal(3, SyvoDexUIManager.inst.GetSyvoDexData().Count);
                Player.Click(retrieve.transform.Find("RetrieveButton").gameObject);
                Assert.True(FieldWorld.Run(() => ItemServer.Alice.SyvoDex.Count == 2 && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal((4001, 1), (Assert.Single(ItemServer.Alice.Bag).No, ItemServer.Alice.Bag[0].Count));
                Player.RunFrames(2);
                Player.Click(retrieve.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => retrieve == null && (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("DepositButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<SyvoDexDepositWindow>()) != null && ConnectingDialogBase.Inst == null
                    && window.GetComponentsInChildren<ItemInfoBar>().Any(b => b.Bag.itemNo == 4001), 10f));
                Assert.Equal(1, SyvoDexUIManager.inst.GetItemBagInfosCount(SyvoDexUIManager.ItemKind.ALL));
                // its inventory button turns the list to the warehouse's items (a potion kept there)
                Transform change = window.transform.Find("InventoryChangeButton");
                Player.Click(change.gameObject);
                Assert.True(FieldWorld.Run(() => change.Find("Label").GetComponent<UILabel>().text == StringTable.GetStringTable(1674) && ConnectingDialogBase.Inst == null
                    && window.GetComponentsInChildren<ItemInfoBar>().Any(b => b.Bag.itemNo == 1001) && !window.GetComponentsInChildren<ItemInfoBar>().Any(b => b.Bag.itemNo == 4001), 10f), "the warehouse was not listed");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => SyvoDexUIManager.inst == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                if (SyvoDexUIManager.inst != null) SyvoDexUIManager.inst.AllDelete();
                if (window != null) Object.Destroy(window.gameObject);
                ItemServer.Alice.SyvoDex.Clear();
                lock (ItemServer.Alice.Garage) ItemServer.Alice.Garage.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the box keeps 11 jellies: the take-back window lists them ten a page; the only one on page two taken back, the
        // window turns back to page one (now the last page) and shows its ten jellies
        [Fact]
        public void TakingBackTheOnlyItemOfTheLastPageTurnsBackToThePageBefore()
        {
            FieldWorld.Enter();
            lock (ItemServer.Alice.SyvoDex)
                for (int i = 0; i < 11; i++) ItemServer.Alice.SyvoDex.Add(new GameServer.BagItem { Uid = ItemServer.Alice.NewItemUid(), No = 4001, Count = 1 });
            SyvoDexRetrieveWindow retrieve = null;
            try
            {
                FieldNpc.Talk(179);
                FieldNpc.ReadToTheEnd();
                SyvoDexSelectWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("RetrieveButton").gameObject);
                BarPageControl page = null;
                Assert.True(FieldWorld.Run(() => (retrieve = Object.FindObjectOfType<SyvoDexRetrieveWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (page = retrieve.GetComponentInChildren<BarPageControl>()).MaxPage == 2, 10f));
                Player.Click(page.transform.Find("RightButton").gameObject);
                Assert.Equal(2, page.NowPage);

                Player.Click(retrieve.transform.Find("RetrieveButton").gameObject);
                Assert.True(FieldWorld.Run(() => ItemServer.Alice.SyvoDex.Count == 10 && ConnectingDialogBase.Inst == null && !SyvoDexUIManager.inst.IsWait, 10f));
                Assert.Equal((1, 1), (page.NowPage, page.MaxPage));
                Assert.Equal(10, retrieve.GetComponentsInChildren<SyvoDexInfoBar>().Length);
                Assert.Null(Object.FindObjectOfType<OkWindowExec>());
            }
            finally
            {
                if (SyvoDexUIManager.inst != null) SyvoDexUIManager.inst.AllDelete();
                if (retrieve != null) Object.Destroy(retrieve.gameObject);
                ItemServer.Alice.SyvoDex.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }
    }
}

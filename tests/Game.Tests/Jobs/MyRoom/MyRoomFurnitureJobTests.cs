using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomFurnitureJobTests
    {
        // in the own room, the housing menu's furniture sale lists the furniture the server keeps in the character's garage;
        // the pieces chosen (each its preview, yes) are named and totalled by the confirmation and, sold (yes), leave the
        // garage for their sell prices, and the result is told
        [Fact]
        public void FurnitureSaleSellsAStoredPiece()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            int money = alice.Money;
            try
            {
                // a new character holds no furniture: the table and the chair (items 7001, 7002) are put in its garage on the server
                alice.Furniture.Add(new BagItem { Uid = 88001, No = 7001, Count = 1 });
                alice.Furniture.Add(new BagItem { Uid = 88002, No = 7002, Count = 1 });
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_sale_button").gameObject);
                GameObject stored = null;
                Assert.True(FieldWorld.Run(() => (stored = GameObject.Find("FurnitureSaleWindow/m_possession_list")) != null
                    && stored.GetComponentsInChildren<global::GuildRoom.FurnitureBar>().Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the stored pieces were not listed");
                Assert.Equal(new[] { "オークのテーブル", "オークの椅子" }, stored.GetComponentsInChildren<global::GuildRoom.FurnitureBar>().Select(b => b.name_label_text));
                for (int left = 1; left >= 0; left--)
                {
                    Player.Click(stored.GetComponentInChildren<global::GuildRoom.FurnitureBar>().gameObject);
                    Assert.True(FieldWorld.Run(() => Player.Click("StatusPreviewWindow/Yes"), 5f), "the preview did not open");
                    Assert.True(FieldWorld.Run(() => stored.GetComponentsInChildren<global::GuildRoom.FurnitureBar>().Length == left, 5f), "the piece was not put on the sale list");
                }
                GameObject sale = GameObject.Find("FurnitureSaleWindow/SaleButton");
                Assert.True(sale.GetComponent<UIButton>().isEnabled);
                Player.Click(sale);
                global::MyRoom.FurnitureSaleConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<global::MyRoom.FurnitureSaleConfirmationWindow>()) != null, 5f), "the sale was not asked");
                Assert.Equal("オークのテーブル\nオークの椅子\n", confirm.transform.Find("m_furnitures_label").GetComponent<UILabel>().text);
                Assert.Equal("15G", confirm.transform.Find("m_total_value_label").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the sale was not told");
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleResultMessage), message);
                Assert.NotEmpty(message);
                Assert.Empty(alice.Furniture);
                Assert.Equal(money + 15, alice.Money);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::MyRoom.FurnitureSaleWindow>() == null && Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>() != null, 5f), "the housing menu did not come back");
            }
            finally
            {
                alice.Furniture.Clear();
                alice.Money = money;
                GuildWorld.Close("HousingMenuWindow", "FurnitureListWindow", "FurnitureSaleWindow", "StatusPreviewWindow", "FurnitureSaleConfirmationWindow", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the housing menu's furniture list lists the garage's table and chair under their category 床, none under 天井; its
        // sort drop-down orders the list by name (the items' readings), the chair before the table that was stored first
        [Fact]
        public void FurnitureListFiltersAndSorts()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            try
            {
                alice.Furniture.Add(new BagItem { Uid = 88001, No = 7001, Count = 1 });
                alice.Furniture.Add(new BagItem { Uid = 88002, No = 7002, Count = 1 });
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_list_button").gameObject);
                global::MyRoom.FurnitureListWindow list = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<global::MyRoom.FurnitureListWindow>()) != null
                    && list.GetComponentInChildren<global::GuildRoom.FurnitureBar>() != null, 10f), "the table was not listed");
                PvpWvw.PvPRankingJobTests.Choose(list, "m_pull_down", "天井");
                Assert.True(FieldWorld.Run(() => list.GetComponentInChildren<global::GuildRoom.FurnitureBar>() == null, 5f), "the table was listed under 天井");
                PvpWvw.PvPRankingJobTests.Choose(list, "m_pull_down", "床");
                Assert.Equal(new[] { "オークのテーブル", "オークの椅子" }, list.GetComponentsInChildren<global::GuildRoom.FurnitureBar>().Select(b => b.name_label_text));
                PvpWvw.PvPRankingJobTests.Choose(list, "m_sort_list_button", "名前順");
                Assert.Equal("名前順", list.transform.Find("m_sort_list_button/Button/Label").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "オークの椅子", "オークのテーブル" }, list.GetComponentsInChildren<global::GuildRoom.FurnitureBar>().Select(b => b.name_label_text));
            }
            finally
            {
                alice.Furniture.Clear();
                GuildWorld.Close("HousingMenuWindow", "FurnitureListWindow", "StatusPreviewWindow");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the housing menu's furniture purchase: the category テーブル lists the oak table at 500 G; bought (yes), the
        // server takes the gold and puts the table into the furniture garage, and the result is told
        [Fact]
        public void FurniturePurchaseBuysATableForGold()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            int money = alice.Money;
            try
            {
                // a new character holds no money: 1000 G are put on the server
                alice.Money = 1000;
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_buy_button").gameObject);
                GameObject ok = null;
                Assert.True(FieldWorld.Run(() => (ok = GameObject.Find("FurnitureCategorySelectWindow/OKButton")) != null && ok.GetComponent<UIButton>().isEnabled && ConnectingDialogBase.Inst == null, 10f), "the category was not chosen");
                Player.Click(ok);
                global::MyRoom.FurnitureBuyBar bar = null;
                GameObject buy = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::MyRoom.FurnitureBuyBar>()) != null && (buy = GameObject.Find("FurnitureBuyWindow/BuyButton")).GetComponent<UIButton>().isEnabled
                    && ConnectingDialogBase.Inst == null, 10f), "the table was not offered");
                Assert.Equal("オークのテーブル", bar.transform.Find("m_name_label").GetComponent<UILabel>().text);
                Player.Click(buy);
                Assert.True(FieldWorld.Run(() => Player.Click("FurnitureBuyDialog1/Yes"), 5f), "the purchase was not asked");
                GameObject told = null;
                Assert.True(FieldWorld.Run(() => (told = GameObject.Find("FurnitureBuyDialog2")) != null && ConnectingDialogBase.Inst == null, 10f), "the purchase was not told");
                string message = told.transform.Find("Message0").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.Furniture_SelectBuy_BoughtFurnitureList), "オークのテーブル"), message);
                Assert.NotEqual("オークのテーブル", message);
                Assert.Equal(7001, Assert.Single(alice.Furniture).No);
                Assert.Equal(500, alice.Money);
                Player.Click(told.transform.Find("OKButton").gameObject);
            }
            finally
            {
                alice.Furniture.Clear();
                alice.Money = money;
                GuildWorld.Close("HousingMenuWindow", "FurnitureCategorySelectWindow", "FurnitureBuyWindow", "FurnitureBuyDialog1", "FurnitureBuyDialog2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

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
        // a piece chosen (its preview, yes) and sold (the confirmation, yes) leaves the garage for its sell price, and the
        // result is told
        [Fact]
        public void FurnitureSaleSellsAStoredPiece()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            int money = alice.Money;
            try
            {
                // a new character holds no furniture: the table (item 7001) is put in its garage on the server
                alice.Furniture.Add(new BagItem { Uid = 88001, No = 7001, Count = 1 });
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_sale_button").gameObject);
                global::GuildRoom.FurnitureBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the stored table was not listed");
                Assert.Equal("オークのテーブル", bar.name_label_text);
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("StatusPreviewWindow/Yes"), 5f), "the preview did not open");
                GameObject sale = null;
                Assert.True(FieldWorld.Run(() => (sale = GameObject.Find("FurnitureSaleWindow/SaleButton")) != null && sale.GetComponent<UIButton>().isEnabled, 5f), "the table was not put on the sale list");
                Player.Click(sale);
                global::MyRoom.FurnitureSaleConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<global::MyRoom.FurnitureSaleConfirmationWindow>()) != null, 5f), "the sale was not asked");
                Assert.Equal("オークのテーブル\n", confirm.transform.Find("m_furnitures_label").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the sale was not told");
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleResultMessage), message);
                Assert.NotEmpty(message);
                Assert.Empty(alice.Furniture);
                Assert.Equal(money + 10, alice.Money);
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
    }
}

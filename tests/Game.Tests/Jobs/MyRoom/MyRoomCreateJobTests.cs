using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomCreateJobTests
    {
        // in the own room, the housing menu's furniture creation shows the workshop's slots the server reports: a new
        // character makes nothing yet in its one slot (0 of 1, no bar). Made from materials: the category テーブル lists the
        // oak table, its recipe wants 1 木材, delivered from the bag; then it is made (the server takes the materials and
        // 100 G), a second one finds the slot busy; the first's shortening, with no hourglass held, offers the AC shop's, whose
        // back leads to the shortening again; 2 held, the shortening uses them and the table is made; it is received into the
        // furniture garage, which the result tells
        [Fact]
        public void FurnitureCreationMakesATableOfDeliveredWoodAndReceivesIt()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            int money = alice.Money;
            try
            {
                // a new character holds no wood and no money: 2 木材 and 1000 G are put on the server
                ItemServer.Hold((5202, 2));
                alice.Money = 1000;
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_create_button").gameObject);
                string count = string.Format(StringTable.GetStringTable(StringTable.TableData.Furniture_SelectMake_MadeSort), 0, 1);
                global::MyRoom.FurnitureCreateMenuWindow create = null;
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<global::MyRoom.FurnitureCreateMenuWindow>()) != null && ConnectingDialogBase.Inst == null
                    && create.transform.Find("m_creating_count_label").GetComponent<UILabel>().text == count, 10f), "the workshop's slots were not shown");
                Assert.NotEqual("0/1", count);
                Assert.Empty(Object.FindObjectsOfType<global::MyRoom.FurnitureCreatingBar>());

                Player.Click(create.transform.Find("m_furniture_mat_button").gameObject);
                GameObject ok = null;
                Assert.True(FieldWorld.Run(() => (ok = GameObject.Find("CreateCategorySelectWindow/OKButton")) != null && ok.GetComponent<UIButton>().isEnabled, 10f), "the category was not chosen");
                Assert.Equal("オークのテーブル\n", GameObject.Find("CreateCategorySelectWindow/m_recipe_list_label").GetComponent<UILabel>().text);
                Player.Click(ok);
                GameObject deliver = null;
                Assert.True(FieldWorld.Run(() => (deliver = GameObject.Find("RecipeSelectWindow/DeliverButton")) != null && deliver.GetComponent<UIButton>().isEnabled && ConnectingDialogBase.Inst == null, 10f), "the recipe did not ask for its materials");
                DeliverWood(deliver);
                GameObject make = null;
                Assert.True(FieldWorld.Run(() => (make = GameObject.Find("RecipeSelectWindow/CreateButton")) != null && make.GetComponent<UIButton>().isEnabled && ConnectingDialogBase.Inst == null, 10f), "the delivered recipe could not be made");
                Player.Click(make);
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "the making was not asked");
                Assert.Equal(("オークのテーブルを作りますか？", "はい", "いいえ"), (ask.transform.Find("MessageLabel0").GetComponent<UILabel>().text,
                    ask.transform.Find("Yes/Label").GetComponent<UILabel>().text, ask.transform.Find("No/Label").GetComponent<UILabel>().text));
                Player.Click(ask.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the making was not told");
                Assert.Equal("オークのテーブルを作り始めました。", told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(900, alice.Money);
                Assert.Equal(1, Assert.Single(alice.Bag).Count);
                Player.Click(told.transform.Find("OKButton").gameObject);

                // a second table, its wood delivered, finds the one slot busy: the code's own dialog tells it
                Assert.True(FieldWorld.Run(() => (deliver = GameObject.Find("RecipeSelectWindow/DeliverButton")) != null && deliver.GetComponent<UIButton>().isEnabled && ConnectingDialogBase.Inst == null, 10f), "the recipe did not ask for its materials again");
                DeliverWood(deliver);
                Assert.True(FieldWorld.Run(() => (make = GameObject.Find("RecipeSelectWindow/CreateButton")) != null && make.GetComponent<UIButton>().isEnabled && ConnectingDialogBase.Inst == null, 10f), "the second table could not be made");
                Player.Click(make);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "the second making was not asked");
                GameObject busy = null;
                Assert.True(FieldWorld.Run(() => (busy = GameObject.Find("FurnitureCreateDialog")) != null && ConnectingDialogBase.Inst == null, 10f), "the busy slot was not told");
                string refusal = busy.transform.Find("MessageLabel0").GetComponent<UILabel>().text;
                Assert.Equal("製作枠が空いていません。製作枠はショップで確認できます。", refusal);
                Assert.Single(alice.Workshop);
                Assert.Equal(900, alice.Money);
                Player.Click(busy.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => Player.Click("RecipeSelectWindow/CloseButton"), 10f), "the recipe window did not close");
                Assert.True(FieldWorld.Run(() => Player.Click("CreateCategorySelectWindow/CancelButton"), 10f), "the category window did not close");
                global::MyRoom.FurnitureCreatingBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::MyRoom.FurnitureCreatingBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the piece being made was not listed");

                // the table takes an hour to make: its shortening wants 2 家具の砂時計 of 30 minutes, none held, and offers the AC
                // shop's (2 for 100 coins); the offer's back shows the shortening again
                Player.Click(bar.gameObject);
                global::MyRoom.FurnitureBuildShorteningMenu shorten = null;
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<global::MyRoom.FurnitureBuildShorteningMenu>()) != null && ConnectingDialogBase.Inst == null, 10f), "the shortening was not shown");
                Assert.Equal(("0", "2"), (shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text, shorten.transform.Find("UseValueLabel").GetComponent<UILabel>().text));
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                GuildRoomField.ACShopDirectPurchaseWindow offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<GuildRoomField.ACShopDirectPurchaseWindow>()) != null && ConnectingDialogBase.Inst == null
                    && offer.transform.Find("m_BuyItemNameLabel").GetComponent<UILabel>().text == "家具の砂時計", 10f), "the shop's hourglass was not offered");
                Assert.Equal((string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_SHORTENING_BUY_UNIT_LABEL), 2), string.Format(StringTable.GetStringTable(StringTable.TableData.ACSHOP_PRICE_FORMAT), 100)),
                    (offer.transform.Find("m_ItemCountLabel").GetComponent<UILabel>().text, offer.transform.Find("m_ItemCostLabel").GetComponent<UILabel>().text));
                Assert.False(shorten.gameObject.activeSelf);
                Player.Click(offer.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => offer == null && shorten.gameObject.activeInHierarchy, 10f), "the back did not show the shortening again");

                // the shortening cancelled, the slots are listed again; with 2 hourglasses held (put on the server) the shortening
                // uses both: the server takes them and the table is made
                Player.Click(shorten.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => shorten == null && (bar = Object.FindObjectOfType<global::MyRoom.FurnitureCreatingBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the cancel did not list the slots");
                ItemServer.Hold((5211, 2));
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<global::MyRoom.FurnitureBuildShorteningMenu>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "2", 10f), "the held hourglasses were not shown");
                Assert.Equal("2", shorten.transform.Find("UseValueLabel").GetComponent<UILabel>().text);
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                Assert.True(FieldWorld.Run(() => shorten == null && (bar = Object.FindObjectOfType<global::MyRoom.FurnitureCreatingBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("m_state_label").GetComponent<UILabel>().text == "完成", 10f), "the shortened piece was not listed as made");
                Assert.Empty(alice.Bag);
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the receipt was not told");
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.Furniture_SelectMake_GetBox), "オークのテーブル"), message);
                Assert.NotEqual("オークのテーブル", message);
                Assert.Equal(7001, Assert.Single(alice.Furniture).No);
                Assert.Empty(alice.Workshop);
                Player.Click(told.transform.Find("OKButton").gameObject);
            }
            finally
            {
                alice.Furniture.Clear();
                alice.Workshop.Clear();
                alice.RecipeDeliveries.Clear();
                alice.Money = money;
                ItemServer.Hold();
                GuildWorld.Close("HousingMenuWindow", "FurnitureCreateMenuWindow", "CreateCategorySelectWindow", "RecipeSelectWindow", "DeliverWindow", "YesNoWindow", "FurnitureCreateDialog", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the recipe's deliver button: 1 木材 counted and delivered from the bag, the result told and closed
        static void DeliverWood(GameObject deliver)
        {
            Player.Click(deliver);
            global::MyRoom.DeliverBar wood = null;
            Assert.True(FieldWorld.Run(() => (wood = Object.FindObjectOfType<global::MyRoom.DeliverBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the wood was not asked for");
            Player.Click(wood.transform.Find("CountInput/UpButton").gameObject);
            Player.Click(GameObject.Find("DeliverWindow/DeliverButton"));
            OKWindowWithMultiMessage told = null;
            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the delivery was not told");
            Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.candidate_message_deliverSucceeded), "木材"), told.transform.Find("Message").GetComponent<UILabel>().text);
            Player.Click(told.transform.Find("OKButton").gameObject);
        }
    }
}

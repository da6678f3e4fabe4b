using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomFacilityJobTests
    {
        // in the guild room, its NPC (144) lists the room's frames: the free section of GuildRoomRentalSection, open and empty,
        // and the next one to open; the empty frame leads to the rental window, which lists the facilities of GuildRoomFacility;
        // a day costs 99 GP by the client's reckoning; a tap on the day counter's up button makes it two days (195 GP), and the
        // leader rents the first for them, asked and told, and the frame then holds it; with under a day left, the frame asks
        // whether to see the facility (its detail, whose back asks again) or go there
        [Fact]
        public void GuildRoomNpcRentsAFacilityIntoTheFreeFrame()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Points = 200;                    // the GP the guild's members gathered (a new guild has none)
            try
            {
                GuildWorld.EnterGuildRoom();
                Assert.Equal(20, NetManager.inst.channelFieldNo);
                GuildWorld.Talk(144);
                global::GuildRoom.FacilityRentalFrameBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>()).Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the frames were not listed");
                var frames = bars.Select(b => ((global::GuildRoom.FacilityRentalFrameBar.BarMetaData)b.MetaData).rental_info).OrderBy(r => r.frame_index).ToArray();
                Assert.Equal(new[] { 1, 2 }, frames.Select(r => r.frame_index).ToArray());
                Assert.True(frames[0].is_open && frames[0].is_empty);
                Assert.False(frames[1].is_open);

                Player.Click(bars.First(b => ((global::GuildRoom.FacilityRentalFrameBar.BarMetaData)b.MetaData).rental_info.frame_index == 1).gameObject);
                global::GuildRoom.RentalBar rental = null;
                Assert.True(FieldWorld.Run(() => (rental = Object.FindObjectOfType<global::GuildRoom.RentalBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "no facility to rent");
                Assert.Equal("魔法属座", rental.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Assert.Equal("99GP", GameObject.Find("RentalWindow/FacilityDetail/NeedGPValueLabel").GetComponent<UILabel>().text);

                Player.Click("RentalWindow/FacilityDetail/Counter/UpButton");
                Assert.Equal("2日", GameObject.Find("RentalWindow/FacilityDetail/TimeLabel").GetComponent<UILabel>().text);
                Assert.Equal("195GP", GameObject.Find("RentalWindow/FacilityDetail/NeedGPValueLabel").GetComponent<UILabel>().text);
                Player.Click("RentalWindow/Menu/RentalButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "the setting up was not asked");
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "the rental was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(4824), "魔法属座"), told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(1, guild.Frames.Find(f => f.Section == 1).Facility);
                Assert.Equal(5, guild.Points);
                Assert.InRange(guild.Frames.Find(f => f.Section == 1).RentedUntil - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 2 * 86400 - 60, 2 * 86400);
                guild.Frames.Find(f => f.Section == 1).RentedUntil -= 86400 + 43200;   // a day and a half of the rental gone by
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>()).Length == 2 && ConnectingDialogBase.Inst == null
                    && bars.Any(b => b.transform.Find("FacilityBar/NameLabel").GetComponent<UILabel>().text == "魔法属座"), 10f), "the frame does not hold the facility");

                // with half a day left, the frame asks what to do; going there asks to go
                Player.Click(bars.First(b => b.transform.Find("FacilityBar/NameLabel").GetComponent<UILabel>().text == "魔法属座").gameObject);
                YesNoWindowWithMultiMessage asked = null;
                Assert.True(FieldWorld.Run(() => (asked = GameObject.Find("YesNoWindow3")?.GetComponent<YesNoWindowWithMultiMessage>()) != null, 5f), "the frame did not ask");
                Assert.Equal(StringTable.GetStringTable(4710), asked.transform.Find("MessageLabel0").GetComponent<UILabel>().text);
                Assert.NotEmpty(StringTable.GetStringTable(4710));
                Assert.Equal(StringTable.GetStringTable(4712), asked.transform.Find("No/Label").GetComponent<UILabel>().text);

                // its detail shows the facility rented there; back asks again
                Player.Click(asked.transform.Find("Yes").gameObject);
                global::GuildRoom.FacilityDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<global::GuildRoom.FacilityDetailWindow>()) != null
                    && detail.transform.Find("FacilityDetail/TitleLabel").GetComponent<UILabel>().text == "魔法属座", 5f), "no detail");
                Player.RunFrames(2);
                Player.Click(detail.transform.Find("Menu/BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => detail == null && (asked = GameObject.Find("YesNoWindow3")?.GetComponent<YesNoWindowWithMultiMessage>()) != null, 5f), "the frame did not ask again");
                Player.Click(asked.transform.Find("No").gameObject);
                Assert.True(FieldWorld.Run(() => GameObject.Find("YesNoWindow2") != null && GameObject.Find("YesNoWindow3") == null, 5f), "going to the facility was not asked");
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow", "OKWindow2", "YesNoWindow2", "YesNoWindow3");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // in the guild room, its NPC's facility window leads to the housing, whose sale lists the furniture the server keeps in
        // the guild's garage; the leader chooses the oak table (its preview, yes), which the sale list shows for its 10 GP, and
        // sells it (the confirmation names it, yes): told, the table has left the garage and the guild holds its GP; the
        // result's OK gives the housing back
        [Fact]
        public void GuildRoomHousingSellsAStoredPiece()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            // a new guild holds no furniture: the table (item 7001) is put in its garage on the server
            guild.Furniture.Add(new BagItem { Uid = 88101, No = 7001, Count = 1 });
            try
            {
                GuildWorld.EnterGuildRoom();
                GuildWorld.Talk(144);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.FacilityRentalFrameBar>() != null && ConnectingDialogBase.Inst == null, 10f), "the facility window did not open");
                Player.Click("FacilityWindow/Menu/HousingButton");
                Assert.True(FieldWorld.Run(() => Player.Click("HousingWindow/Menu/SaleButton"), 10f), "the housing did not open");
                global::GuildRoom.FurnitureBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the stored table was not listed");
                Assert.Equal("オークのテーブル", bar.name_label_text);
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("StatusPreviewWindow/Yes"), 5f), "the preview did not open");
                GameObject sale = null;
                Assert.True(FieldWorld.Run(() => (sale = GameObject.Find("FilterSortFurnitureSaleWindow/Menu/SaleButton")) != null && sale.GetComponent<UIButton>().isEnabled, 5f), "the table was not put on the sale list");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GuildGPValue), 10), GameObject.Find("FilterSortFurnitureSaleWindow/TotalValueLabel").GetComponent<UILabel>().text);
                Player.Click(sale);
                global::GuildRoom.FurnitureSaleConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<global::GuildRoom.FurnitureSaleConfirmationWindow>()) != null, 5f), "the sale was not asked");
                Assert.Equal("オークのテーブル\n", confirm.transform.Find("FurnituresLabel").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("Menu/Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the sale was not told");
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleResultMessage), message);
                Assert.NotEmpty(message);
                Assert.Empty(guild.Furniture);
                Assert.Equal(10, guild.Points);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.FilterSortFurnitureSaleWindow>() == null && Object.FindObjectOfType<global::GuildRoom.HousingWindow>() != null, 5f), "the housing did not come back");
            }
            finally
            {
                GuildWorld.Close("UIClient", "FacilityWindow", "HousingWindow", "FilterSortFurnitureSaleWindow", "StatusPreviewWindow", "FurnitureSaleConfirmationWindow", "OKWindow2");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the housing's 製作 lists the guild's slot, empty; the leader holds it and chooses the category (テーブル: 5 stone, 5
        // wood), whose GP the counter sets (10 GP), confirms (the category, GP and stone named, yes): the crafting has started,
        // told with its time; the guild paid the GP and materials and the slot counts down; its shortening, with no 家具の砂時計
        // held, offers the AC shop's one (50 coins), whose back leads to the shortening again and its cancel to the slots; with
        // one held, the shortening ends the crafting and the slot gives the oak table into the guild's furniture store, named as made
        [Fact]
        public void GuildRoomHousingCraftsAPiece()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Points = 20;                     // the GP the guild's members gathered (a new guild has none)
            guild.Materials[5201] = 6;              // and the stone and wood they mined and cut
            guild.Materials[5202] = 5;
            try
            {
                GuildWorld.EnterGuildRoom();
                GuildWorld.Talk(144);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::GuildRoom.FacilityRentalFrameBar>() != null && ConnectingDialogBase.Inst == null, 10f), "the facility window did not open");
                Player.Click("FacilityWindow/Menu/HousingButton");
                Assert.True(FieldWorld.Run(() => Player.Click("HousingWindow/Menu/CreateButton"), 10f), "the housing did not open");
                global::GuildRoom.FurnitureCreateBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureCreateBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the slot was not listed");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_NOT_PLANTED), bar.transform.Find("CreateBar/NameLabel").GetComponent<UILabel>().text);
                Player.Click(bar.gameObject);

                Assert.True(FieldWorld.Run(() => GameObject.Find("LockReleaseMaterialSelectWindow") != null && ConnectingDialogBase.Inst == null, 10f), "the slot was not held");
                Player.RunFrames(2);
                Player.Click("LockReleaseMaterialSelectWindow/CategoryButton");
                global::GuildRoom.CategoryBar category = null;
                Assert.True(FieldWorld.Run(() => (category = Object.FindObjectOfType<global::GuildRoom.CategoryBar>()) != null, 5f), "no category");
                Assert.Equal("テーブル", category.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click(category.gameObject);
                GameObject create = null;
                Assert.True(FieldWorld.Run(() => (create = GameObject.Find("LockReleaseMaterialSelectWindow/Menu/CreateButton")) != null && create.GetComponent<UIButton>().isEnabled, 5f), "the crafting could not be chosen");
                Assert.Equal("テーブル", GameObject.Find("LockReleaseMaterialSelectWindow/CategoryButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("10", GameObject.Find("LockReleaseMaterialSelectWindow/GPValueLabel").GetComponent<UILabel>().text);
                Assert.Equal("5", GameObject.Find("LockReleaseMaterialSelectWindow/StoneValueLabel").GetComponent<UILabel>().text);
                Player.Click(create);

                YesNoWindowWithMultiMessage confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = GameObject.Find("CreateConfirmationWindow")?.GetComponent<YesNoWindowWithMultiMessage>()) != null, 5f), "the crafting was not asked");
                Assert.Equal(StringTable.GetStringTable(4745) + "テーブル", confirm.transform.Find("MessageLabel1").GetComponent<UILabel>().text);
                Assert.Equal(string.Format(StringTable.GetStringTable(4753), 10), confirm.transform.Find("MessageLabel2").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(4747) + "5", confirm.transform.Find("MessageLabel3").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = GameObject.Find("CreateStartWindow")?.GetComponent<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the start was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.housing_material_btn_tool), told.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(10, guild.Points);
                Assert.Equal(1, guild.Materials[5201]);
                Assert.Equal(0, guild.Materials[5202]);
                Assert.Equal(1, guild.HouseSlots[1].Recipe);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureCreateBar>()) != null && ConnectingDialogBase.Inst == null
                    && Enumerable.Range(45, 15).Any(s => bar.transform.Find("CreateBar/NameLabel").GetComponent<UILabel>().text == string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_GROWTH_TIME_LABEL), 0, 0, s)), 10f), "the slot does not count down");

                Player.Click(bar.gameObject);
                GuildRoomField.ShorteningItemWindow shorten = null;
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "0", 10f), "the slot's shortening was not shown");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.UI_GUILD_FARM_USE_USE_COUNT), "家具の砂時計"), shorten.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                GuildRoomField.ACShopDirectPurchaseWindow offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<GuildRoomField.ACShopDirectPurchaseWindow>()) != null && ConnectingDialogBase.Inst == null
                    && offer.transform.Find("m_BuyItemNameLabel").GetComponent<UILabel>().text == "家具の砂時計", 10f), "the shop's hourglass was not offered");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.ACSHOP_PRICE_FORMAT), 50), offer.transform.Find("m_ItemCostLabel").GetComponent<UILabel>().text);
                Player.Click(offer.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => offer == null && (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the back did not lead to the shortening");
                Player.Click(shorten.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureCreateBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the cancel did not lead to the slots");

                // a 家具の砂時計 held (put on the server), the shortening uses it: the server takes it, its 30 minutes end the
                // crafting, the slots list it done, and it gives the table
                ItemServer.Hold((5211, 1));
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "1", 10f), "the held hourglass was not shown");
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::GuildRoom.FurnitureCreateBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("CreateBar/NameLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_PLANT_COMPLETE), 10f), "the shortened slot is not done");
                Assert.Empty(ItemServer.Alice.Bag);
                Player.Click(bar.gameObject);
                global::GuildRoom.CreateCompliteWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<global::GuildRoom.CreateCompliteWindow>()) != null && guild.Furniture.Count == 1, 10f), "the table was not taken");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GR_FURNITURE_CREATE_COMPLETE_MASSEAGE1), "オークのテーブル"), done.transform.Find("MessageLabel1").GetComponent<UILabel>().text);
                Assert.Equal(7001, guild.Furniture[0].No);
                Assert.Equal(0, guild.HouseSlots[1].Recipe);
            }
            finally
            {
                GuildWorld.Close("UIClient", "FacilityWindow", "HousingWindow", "FurnitureCreateWindow", "LockReleaseMaterialSelectWindow", "CategorySelectWindow", "CreateConfirmationWindow", "CreateStartWindow", "CreateCompliteWindow", "OKWindow2", "ShorteningItemWindow");
                GuildWorld.Forget(guild);
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

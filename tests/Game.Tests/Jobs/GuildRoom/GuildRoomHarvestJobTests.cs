using System;
using System.Linq;
using Object = UnityEngine.Object;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomHarvestJobTests
    {
        // in the farm, the field (146) shows its section growing (20 minutes left); with no hourglass held, using the one that ends
        // the growth offers the AC shop's hourglass (1 for 50 coins); the account's 0 coins make its buy ask about buying coins,
        // declined, and its back leads to the shortening window again; holding 2, the shortening button shows them and the one that ends the growth; used, the server takes it and the section is ready to harvest; harvested,
        // the server's harvest of the seed (魔法の種's lottery of GuildRoomItemTable: 3 potions) is listed and all of it taken
        // into the bag, told; then the server frees the section, which asks for a seed again
        [Fact]
        public void GrowingFieldIsShortenedHarvestedAndFreedAgain()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            int potions = alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count);     // the day's login bonus may have given one
            try
            {
                // the farm rented for ten days, its field's seed planted ten minutes ago grows (the planting: GuildRoomFarmJobTests)
                GuildRoomFrame frame = new GuildRoomFrame { Section = 1, Facility = 1, RentedUntil = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400 };
                frame.Plots.Add(new GuildRoomPlot { Kind = 1, Index = 0, Seed = 5200, Ready = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1200 });
                guild.Frames.Add(frame);
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(146);
                GameObject detail = null;
                Assert.True(FieldWorld.Run(() => (detail = GameObject.Find("MainWindow/DetailWindow")) != null && detail.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && detail.transform.Find("ShorteningButton/Label").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_DETAIL_WINDOW_SHORTENING_MESSAGE), 10f), "the growing section is not shown");
                Assert.Equal("魔法の種", detail.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("ShorteningButton").gameObject);
                GuildRoomField.ShorteningItemWindow shorten = null;
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "0", 10f), "no hourglass held was not shown");
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                GuildRoomField.ACShopDirectPurchaseWindow offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<GuildRoomField.ACShopDirectPurchaseWindow>()) != null && ConnectingDialogBase.Inst == null
                    && offer.transform.Find("m_BuyItemNameLabel").GetComponent<UILabel>().text == "時の砂時計", 10f), "the shop's hourglass was not offered");
                Assert.Equal((string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_SHORTENING_BUY_UNIT_LABEL), 1), string.Format(StringTable.GetStringTable(StringTable.TableData.ACSHOP_PRICE_FORMAT), 50),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.ACSHOP_COIN_INFO), 0)), (offer.transform.Find("m_ItemCountLabel").GetComponent<UILabel>().text,
                    offer.transform.Find("m_ItemCostLabel").GetComponent<UILabel>().text, offer.transform.Find("m_CoinLabel").GetComponent<UILabel>().text));
                Player.Click(offer.transform.Find("BuyButton").gameObject);
                YesNoExec coins = null;
                Assert.True(FieldWorld.Run(() => (coins = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "buying coins was not asked");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT), coins.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(coins.transform.Find("No").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<YesNoExec>() == null, 5f), "the coin question stayed");
                Player.Click(offer.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => offer == null && (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "0", 10f), "the back did not lead to the shortening window");
                Assert.Null(Object.FindObjectOfType<GuildRoomField.ShorteningItemBuyResultWindow>());
                Player.Click(shorten.transform.Find("CancelButton").gameObject);
                BagItem hourglasses = alice.Give(5210, 2);     // the hourglass of 30 minutes (Consts GuildRoomFarmShorteningItem)
                Assert.True(FieldWorld.Run(() => (detail = GameObject.Find("MainWindow/DetailWindow")) != null && detail.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the cancel did not lead back to the section");
                Player.Click(detail.transform.Find("ShorteningButton").gameObject);
                Assert.True(FieldWorld.Run(() => (shorten = Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>()) != null && ConnectingDialogBase.Inst == null
                    && shorten.transform.Find("PossessionValueLabel").GetComponent<UILabel>().text == "2", 10f), "the hourglasses held were not shown");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.UI_GUILD_FARM_USE_USE_COUNT), "時の砂時計"), shorten.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal("1", shorten.transform.Find("UseValueLabel").GetComponent<UILabel>().text);
                Player.Click(shorten.transform.Find("UseButton").gameObject);
                GuildRoomField.MainBar bar = null;
                GameObject harvest = null;
                Assert.True(FieldWorld.Run(() => (harvest = GameObject.Find("MainWindow/HarvestWindow")) != null && harvest.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the shortened section is not ready to harvest");
                Assert.Equal(1, hourglasses.Count);
                Assert.True(frame.Plots.Single().Ready <= DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                Assert.Equal("魔法の種", harvest.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(harvest.transform.Find("HarvestButton").gameObject);
                GuildRoomField.HarvestItemSelectWindow yields = null;
                Assert.True(FieldWorld.Run(() => (yields = Object.FindObjectOfType<GuildRoomField.HarvestItemSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the harvest's items were not shown");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(yields.transform.Find("AcceptButton").gameObject);
                GuildRoomField.HarvestResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<GuildRoomField.HarvestResultWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the items taken were not told");
                string taken = result.transform.Find("ResultLabel").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_0x103d), "ポーション", 3) + "\n", taken);
                Assert.Equal(potions + 3, alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count));
                Player.Click(result.transform.Find("OKButton").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "the harvest's end was not told");
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => !frame.Plots.Any() && (bar = Object.FindObjectOfType<GuildRoomField.MainBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("NameLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.StringTable_0x1319), 10f), "the section was not freed");
            }
            finally
            {
                alice.Bag.RemoveAll(b => b.No == 1001 || b.No == 5210);
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "YesNoWindow", "OKWindow2", "HarvestItemSelectBagWindow", "HarvestItemSelectWindow", "HarvestResultWindow", "ShorteningItemWindow", "ACShopDirectPurchaseWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

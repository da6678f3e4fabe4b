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
        // in the farm, the field (146) shows its section growing (20 minutes left); its shortening button shows the hourglasses
        // held (2) and the one that ends the growth; used, the server takes it and the section is ready to harvest; harvested,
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
                BagItem hourglasses = alice.Give(5210, 2);     // the hourglass of 30 minutes (Consts GuildRoomFarmShorteningItem), sold nowhere yet
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(146);
                GameObject detail = null;
                Assert.True(FieldWorld.Run(() => (detail = GameObject.Find("MainWindow/DetailWindow")) != null && detail.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && detail.transform.Find("ShorteningButton/Label").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.GUILD_ROOM_DETAIL_WINDOW_SHORTENING_MESSAGE), 10f), "the growing section is not shown");
                Assert.Equal("魔法の種", detail.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("ShorteningButton").gameObject);
                GuildRoomField.ShorteningItemWindow shorten = null;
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
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "YesNoWindow", "OKWindow2", "HarvestItemSelectBagWindow", "HarvestItemSelectWindow", "HarvestResultWindow", "ShorteningItemWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

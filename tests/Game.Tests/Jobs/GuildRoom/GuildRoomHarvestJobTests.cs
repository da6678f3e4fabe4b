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
        // in the farm, the field (146) shows its grown section ready to harvest; harvested, the server's harvest of the seed
        // (魔法の種's lottery of GuildRoomItemTable: 3 potions) is listed and all of it taken into the bag, told; then the
        // server frees the section, which asks for a seed again
        [Fact]
        public void GrownFieldIsHarvestedAndFreedAgain()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            int potions = alice.Bag.Where(b => b.No == 1001).Sum(b => b.Count);     // the day's login bonus may have given one
            try
            {
                // the farm rented for ten days, its field's seed planted an hour ago has grown (the planting: GuildRoomFarmJobTests)
                GuildRoomFrame frame = new GuildRoomFrame { Section = 1, Facility = 1, RentedUntil = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400 };
                frame.Plots.Add(new GuildRoomPlot { Kind = 1, Index = 0, Seed = 5200, Ready = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1800 });
                guild.Frames.Add(frame);
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(146);
                GuildRoomField.MainBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomField.MainBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("NameLabel").GetComponent<UILabel>().text == "魔法の種", 10f), "the grown section was not shown");
                Player.Click(bar.gameObject);
                GameObject harvest = null;
                Assert.True(FieldWorld.Run(() => (harvest = GameObject.Find("MainWindow/HarvestWindow")) != null && harvest.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the harvest half is not shown");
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
                alice.Bag.RemoveAll(b => b.No == 1001);
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "YesNoWindow", "OKWindow2", "HarvestItemSelectBagWindow", "HarvestItemSelectWindow", "HarvestResultWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

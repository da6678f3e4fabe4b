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
    public class GuildRoomGatherJobTests
    {
        // in the farm, the mine (148) lists its section to dig; dug, the server's 10 stone go into the guild's materials (told),
        // and the mine then grows again for an hour
        [Fact]
        public void MineInTheFarmGivesTheGuildStone()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(148);
                GuildRoomMining.MiningBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomMining.MiningBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the mine's section was not listed");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_action_name), bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.RunFrames(1);                   // the window takes its bar clicks from its first frame (Start)
                Player.Click(bar.gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "the stone was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_material_count), "石材", 10) + "\n",
                    told.transform.Find("Message1").GetComponent<UILabel>().text);
                Assert.Equal(10, guild.Materials[5201]);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomMining.MiningBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("TimeLabel").gameObject.activeSelf && bar.transform.Find("TimeLabel").GetComponent<UILabel>().text != string.Empty, 10f), "the mine does not grow again");
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "MiningWindow", "ItemListWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the guild holds 95 stone of the 100 its house keeps (GuildRoomHouseLevelUptable, level 1): the mine's 10 fill it, 5
        // are taken and told, the other 5 are thrown away and told so
        [Fact]
        public void MineFillsTheGuildsStoneToItsMaxAndThrowsTheRestAway()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Materials[5201] = 95;             // gathered earlier, which a new guild cannot have
            try
            {
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(148);
                GuildRoomMining.MiningBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomMining.MiningBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the mine's section was not listed");
                Player.RunFrames(1);
                Player.Click(bar.gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "the stone was not told");
                string five = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_material_count), "石材", 5) + "\n";
                Assert.Equal(five, told.transform.Find("Message1").GetComponent<UILabel>().text);
                Assert.Equal(100, guild.Materials[5201]);
                Player.Click(told.transform.Find("OKButton").gameObject);
                OKWindowWithMultiMessage thrown = null;
                Assert.True(FieldWorld.Run(() => (thrown = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && thrown != told, 10f), "the stone thrown away was not told");
                Assert.Equal(five, thrown.transform.Find("Message1").GetComponent<UILabel>().text);
                Player.Click(thrown.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OKWindowWithMultiMessage>() == null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(100, guild.Materials[5201]);
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "MiningWindow", "ItemListWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // in the farm, the fishing spot (147) asks for bait: the bait held is set (asked, told; the server keeps it waiting for
        // its lottery's fish time, and the bait is used); when the fish bites, the spot's raise button catches it: the server's
        // lottery of the bait (GuildRoomItemTable) gives one ニジマス, taken into the bag and told
        [Fact]
        public void FishingSpotCatchesAFishOnTheBaitSet()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            BagItem bait = alice.Give(5203, 1);        // the spot's bait (GuildRoomSeedItemTable), which a new character does not hold
            try
            {
                GuildWorld.EnterFarm(guild);
                FieldWorld.Server.ClearAnswers();      // an answer an earlier test left (an empty bag) would hide the bait
                GuildWorld.Talk(147);
                Assert.True(FieldWorld.Run(() => Array.Exists(Object.FindObjectsOfType<GuildRoomField.SeedBar>(),
                    b => b.transform.Find("NameLabel").GetComponent<UILabel>().text == "魔法のエサ ×1") && ConnectingDialogBase.Inst == null, 10f), "the bait held was not listed");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MISSION_LUNCH_TITLE), GameObject.Find("MainWindow/EmptyWindow/MessageLabel").GetComponent<UILabel>().text);
                Player.Click("MainWindow/EmptyWindow/PlantButton");
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "setting the bait was not asked");
                Player.Click(ask.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "setting the bait was not told");
                string set = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.FISHING_LURE_RESULT_OK_MESSAGE), "魔法のエサ"), set);
                Assert.NotEmpty(set);
                GuildRoomPlot plot = guild.Frames.Find(f => f.Facility == 1).Plots.Single(p => p.Kind == 2);
                Assert.Equal(5203, plot.Seed);
                Assert.InRange(plot.Ready - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 590, 600);   // the lottery's fish time, 0:10
                Assert.Null(alice.FindItem(bait.Uid));
                Player.Click(told.transform.Find("OKButton").gameObject);

                GameObject waiting = null;
                Assert.True(FieldWorld.Run(() => (waiting = GameObject.Find("MainWindow/DetailWindow")) != null && waiting.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && waiting.transform.Find("CautionLabel").GetComponent<UILabel>().text != string.Empty, 10f), "the bait set is not shown waiting");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.FISHING_ZONE_GET_MESSAGE), waiting.transform.Find("CautionLabel").GetComponent<UILabel>().text);
                plot.Ready = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;   // ten minutes have passed: the fish bites
                Player.Click(waiting.transform.Find("RaiseButton").gameObject);
                GuildRoomField.HarvestItemSelectWindow caught = null;
                Assert.True(FieldWorld.Run(() => (caught = Object.FindObjectOfType<GuildRoomField.HarvestItemSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the catch was not shown");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(caught.transform.Find("AcceptButton").gameObject);
                GuildRoomField.HarvestResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<GuildRoomField.HarvestResultWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the catch taken was not told");
                string fish = result.transform.Find("ResultLabel").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.StringTable_0x103d), "ニジマス", 1) + "\n", fish);
                Assert.NotEmpty(fish);
                Assert.Equal(1, alice.Bag.Where(b => b.No == 5204).Sum(b => b.Count));
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("OKWindow2/OKButton"), 10f), "the fishing's end was not told");
                Assert.True(FieldWorld.Run(() => !guild.Frames.Find(f => f.Facility == 1).Plots.Contains(plot) && GameObject.Find("MainWindow/EmptyWindow") != null && ConnectingDialogBase.Inst == null, 10f), "the spot was not freed");
            }
            finally
            {
                alice.Bag.RemoveAll(b => b.No == 5203 || b.No == 5204);
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "YesNoWindow", "OKWindow2", "HarvestItemSelectBagWindow", "HarvestItemSelectWindow", "HarvestResultWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

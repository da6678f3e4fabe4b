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
    public class GuildRoomFarmJobTests
    {
        // in the guild room, the frame that holds the rented farm (魔法属座) leads there from the room's NPC (144): asked, the
        // server's room of the farm's map (field 25) is entered and the farm controller places the farm's field, fishing spot,
        // mine and grove of GuildRoomFarmPlacement; the farm's field (146) shows its one section, empty, and asks for a seed:
        // the seed held is planted there (asked, told; the server keeps it growing and the seed is used)
        [Fact]
        public void RentedFarmIsEnteredFromTheGuildRoomNpc()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            // the guild rented the farm into its free frame for ten days (the rental itself: GuildRoomFacilityJobTests)
            guild.Frames.Add(new GuildRoomFrame { Section = 1, Facility = 1, RentedUntil = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400 });
            try
            {
                GuildWorld.EnterGuildRoom();
                FieldWorld.Server.ClearAnswers();      // an answer an earlier test left (an empty bag) would hide the seed
                Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
                BagItem seed = alice.Give(5200, 1);    // the farm's seed (GuildRoomSeedItemTable), sold nowhere yet
                GuildWorld.Talk(144);
                global::GuildRoom.FacilityRentalFrameBar farm = null;
                Assert.True(FieldWorld.Run(() => (farm = Array.Find(Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>(),
                    b => b.transform.Find("FacilityBar/NameLabel").GetComponent<UILabel>().text == "魔法属座")) != null && ConnectingDialogBase.Inst == null, 10f), "the farm's frame was not listed");
                Player.Click(farm.gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f), "going to the farm was not asked");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 25 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && GuildWorld.Npc(146) != null, 30f), "the farm was not entered");
                Assert.Equal(guild.Frames.Find(f => f.Section == 1).RoomUid, GuildRoomFarmController.instance.room_uid);
                Assert.All(new[] { 147, 148, 149 }, npc => Assert.NotNull(GuildWorld.Npc(npc)));

                GuildWorld.Talk(146);
                GuildRoomField.MainBar[] frames = null;
                Assert.True(FieldWorld.Run(() => (frames = Object.FindObjectsOfType<GuildRoomField.MainBar>()).Length == 1 && ConnectingDialogBase.Inst == null, 10f), "the field's sections were not shown");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.StringTable_0x1319), frames[0].transform.Find("NameLabel").GetComponent<UILabel>().text);
                GameObject empty = GameObject.Find("MainWindow/EmptyWindow");
                Assert.True(empty != null && empty.activeInHierarchy, "the empty section's seed choice is not shown");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.LABEL_SEED_SELECT), empty.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(empty.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                Assert.True(FieldWorld.Run(() => Array.Exists(Object.FindObjectsOfType<GuildRoomField.SeedBar>(),
                    b => b.transform.Find("NameLabel").GetComponent<UILabel>().text == "魔法の種 ×1") && ConnectingDialogBase.Inst == null, 10f), "the seed held was not listed");
                Player.Click("MainWindow/EmptyWindow/PlantButton");
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "planting was not asked");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.FARM_SEED_CONFIRM_MESSAGE), "魔法の種"), ask.transform.Find("MessageLabel0").GetComponent<UILabel>().text);
                Player.Click(ask.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "planting was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.FARM_SEED_RESULT_OK_MESSAGE), "魔法の種"), told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(5200, guild.Frames.Find(f => f.Section == 1).Plots.Single().Seed);
                Assert.Null(alice.FindItem(seed.Uid));
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (frames = Object.FindObjectsOfType<GuildRoomField.MainBar>()).Length == 1
                    && frames[0].transform.Find("NameLabel").GetComponent<UILabel>().text == "魔法の種", 10f), "the section does not show the seed growing");
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "YesNoWindow", "OKWindow2");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // with no seed held, the empty field's plant button offers the seeds to buy (GuildRoomSeedItemTable); 魔法の種 is bought
        // for its cost in gold and planted (asked, told; the server takes the gold)
        [Fact]
        public void EmptyFieldBuysTheSeedItPlants()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            alice.Money = 500;                         // gold a new character does not hold
            try
            {
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(146);
                Assert.True(FieldWorld.Run(() => GameObject.Find("MainWindow/EmptyWindow") != null && ConnectingDialogBase.Inst == null, 10f), "the empty section was not shown");
                Player.Click("MainWindow/EmptyWindow/PlantButton");
                GuildRoomField.SeedBuyBar offered = null;
                Assert.True(FieldWorld.Run(() => (offered = Object.FindObjectOfType<GuildRoomField.SeedBuyBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "no seed was offered");
                Assert.Equal("魔法の種", offered.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click(offered.gameObject);
                GameObject buy = GameObject.Find("SeedBuyWindow");
                Assert.True(FieldWorld.Run(() => buy.transform.Find("ItemNameLabel").GetComponent<UILabel>().text == "魔法の種", 5f), "the seed was not chosen");
                Player.Click(buy.transform.Find("BuyButton").gameObject);
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "planting was not asked");
                Player.Click(ask.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "planting was not told");
                string message = told.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.FARM_SEED_RESULT_OK_MESSAGE), "魔法の種"), message);
                Assert.NotEmpty(message);
                Assert.Equal(5200, guild.Frames.Find(f => f.Section == 1).Plots.Single().Seed);
                Assert.Equal(400, alice.Money);
                Player.Click(told.transform.Find("OKButton").gameObject);
            }
            finally
            {
                alice.Money = 0;
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow", "SeedBuyWindow", "YesNoWindow", "OKWindow2");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the farm's HUD exit button asks whether to go back; no stays in the farm, yes goes back to the guild room it was
        // entered from
        [Fact]
        public void FarmsExitAsksAndGoesBackToTheGuildRoom()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                GuildWorld.EnterFarm(guild);
                GameObject exit = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("ExitButton").gameObject;
                Assert.True(FieldWorld.Run(() => exit.activeInHierarchy, 10f), "the farm has no exit button");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UI_Exit), exit.GetComponentInChildren<UnityEngine.UI.Text>().text);
                FieldWorld.Tap(exit);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "leaving was not asked");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.ReturnConfirm), ask.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(ask.transform.Find("No").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<YesNoExec>() == null && UIManager.MainUIVisible, 5f), "no did not give the farm back");
                Assert.Equal(25, NetManager.inst.channelFieldNo);
                FieldWorld.Tap(exit);
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "leaving was not asked");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 20 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && GuildWorld.Npc(144) != null, 30f), "the guild room was not entered");
                Assert.False(exit.activeInHierarchy);
            }
            finally
            {
                GuildWorld.Close("YesNoWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

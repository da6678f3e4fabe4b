using System;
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
        // mine and grove of GuildRoomFarmPlacement; the farm's field (146) shows its one section, empty, and asks for a seed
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
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "MainWindow");
                GuildWorld.Forget(guild);
                GuildWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

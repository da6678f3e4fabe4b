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
        // mine and grove of GuildRoomFarmPlacement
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
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2");
                GuildWorld.Forget(guild);
                GuildWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

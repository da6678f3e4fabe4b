using System.Linq;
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
        // and the next one to open; the empty frame leads to the rental window, which lists the facilities of GuildRoomFacility
        [Fact]
        public void GuildRoomNpcListsTheFramesAndTheFacilitiesToRent()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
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
            }
            finally
            {
                GuildWorld.Close("UIClient");
                GuildWorld.Forget(guild);
                GuildWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomFacilityJobTests
    {
        [Fact]
        public void GuildRoomNpcListsTheRentedFacilitiesAndTheFreeFrame()
        {
            FieldWorld.Enter();
            GuildAnswers.AnswerGuild(FieldWorld.Server, "Lions", PlayerController.inst.fieldPlayer.playerNo);
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, (rq, so) =>
            {
                so.WriteInt(2);
                foreach (int frame in new[] { 1, 2 })
                {
                    so.WriteInt(frame);         // frame
                    so.WriteInt(10 + frame);    // facility type
                    so.WriteInt(3600);          // seconds left
                    so.WriteInt(0);             // exp
                }
                so.WriteInt(1);
                so.WriteInt(3);                 // the frame that can be opened
            });
            try
            {
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, global::GuildRoom.UIClient.kResourcePath);
                global::GuildRoom.FacilityRentalFrameBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>()).Length == 3, 10f), "the facility frames were not listed");
                var frames = bars.Select(b => ((global::GuildRoom.FacilityRentalFrameBar.BarMetaData)b.MetaData).rental_info)
                    .OrderBy(r => r.frame_index).ToArray();
                Assert.Equal(new[] { 1, 2, 3 }, frames.Select(r => r.frame_index).ToArray());
                Assert.Equal(new[] { 11, 12, 0 }, frames.Select(r => r.facility.id).ToArray());
                Assert.False(frames[2].is_open);
            }
            finally
            {
                GuildAnswers.Close("UIClient");
                FieldWorld.Leave();
            }
        }
    }
}

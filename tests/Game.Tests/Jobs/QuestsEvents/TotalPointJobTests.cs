using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the total-point ranking event has no window in the first commit: the job is its CommonApi room calls (the test's
    // answer: a room other players opened)
    [Collection("Field")]
    public class TotalPointJobTests
    {
        [Fact]
        public void TotalPointRankingEventListsTheEventRoomsTheServerHasOpen()
        {
            FieldWorld.Enter();
            int organize = -1, mode = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, PacketType.PACKET_TYPE_PVP_LIST_ROOM, (rq, so) =>
            {
                organize = rq.ReadByte();
                mode = rq.ReadByte();
                so.WriteLongLong(0L);
                so.WriteShort(1);
                so.WriteLongLong(77001L); so.WriteInt(1); so.WriteInt(5); so.WriteInt(8); so.WriteInt(600); so.WriteInt(60);
                so.WriteStdString("ポイントラッシュ", true); so.WriteInt(3); so.WriteBool(false);
                so.WriteInt((int)FieldVsRule.TotalPointRanking); so.WriteInt(0);
            });
            PvpRoomInfo[] rooms = null;
            try
            {
                CommonApi.TotalPointRankingEventListRoomStart((uid, infoS) => rooms = infoS, 1);
                Assert.True(FieldWorld.Run(() => rooms != null, 10f));
                Assert.Equal(1, organize);
                Assert.Equal((int)PvpRoomMode.TotalPointRanking, mode);
                Assert.Single(rooms);
                Assert.Equal(77001L, rooms[0].room_uid);
                Assert.Equal("ポイントラッシュ", rooms[0].comment);
                Assert.Equal(3, rooms[0].current_join);
            }
            finally { FieldWorld.Server.ClearAnswers(); }
        }
    }
}

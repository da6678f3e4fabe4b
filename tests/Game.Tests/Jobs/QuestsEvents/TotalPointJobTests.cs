using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the total-point ranking event has no window in the first commit and nothing in it calls the event's room list: the job
    // is its CommonApi room call, answered from the rooms the server keeps (one another player opened)
    [Collection("Field")]
    public class TotalPointJobTests
    {
        [Fact]
        public void TotalPointRankingEventListsTheEventRoomsTheServerHasOpen()
        {
            FieldWorld.Enter();
            // Pia's event room, she waiting in it: what another player did, kept on the server
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_totalpoint"));
            int piaNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Pia", Level = 20 }, 4, out piaNo);
            var room = new GameServer.Room { MapNo = 5, MaxJoin = 8, DurationSec = 600, WaitSec = 60, Comment = "ポイントラッシュ", Password = "", Name = "",
                Rule = (int)FieldVsRule.TotalPointRanking, Mode = (int)PvpRoomMode.TotalPointRanking, OwnerNo = piaNo, LvMin = 1, LvMax = 100 };
            room.Members.Add(FieldWorld.Server.Accounts.FindCharacter(piaNo));
            FieldWorld.Server.AddRoom(room);
            PvpRoomInfo[] rooms = null;
            long mine = -1;
            try
            {
                CommonApi.TotalPointRankingEventListRoomStart((uid, infoS) => (mine, rooms) = (uid, infoS), 1);
                Assert.True(FieldWorld.Run(() => rooms != null, 10f));
                Assert.Equal(0L, mine);
                PvpRoomInfo listed = Assert.Single(rooms);
                Assert.Equal((room.Uid, "ポイントラッシュ", 1, 8), (listed.room_uid, listed.comment, listed.current_join, listed.maximum_join));
            }
            finally { FieldWorld.Server.RemoveRoom(room.Uid); }
        }
    }
}

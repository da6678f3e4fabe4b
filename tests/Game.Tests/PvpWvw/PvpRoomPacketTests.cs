using Xunit;

namespace Game.Tests.PvpWvw
{
    // The PvP room search (PvRoomSearchWindow, SportApi, PvRoomWindowManager) sends PvpListRequest; the count
    // result window and the ASF guild battle timer read their replies by packet type.
    public class PvpRoomPacketTests
    {
        static BinaryInputStream Body(RequestPacket packet)
        {
            var bytes = new ByteArrayOutputStream();
            packet.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        static ResponsePacket Reply(PacketType type, params int[] ints)
        {
            var bytes = new ByteArrayOutputStream();
            var stream = new BinaryOutputStream(new DataOutputStream(bytes));
            foreach (int i in ints)
            {
                stream.WriteInt(i);
            }
            byte[] body = bytes.toByteArray();
            return ResponsePacket.CreatePacket(type, new DataInputStream(new ByteArrayInputStream(body, body.Length)), body.Length);
        }

        [Fact]
        public void RoomSearchSendsOrganizeModeTournamentInspectionTeamAndCountMode()
        {
            var server = Body(new PvpListRequest(false, 0, PvpRoomMode.Sport, PvRuleElement.TeamType.SEACH_INVALID, true));
            Assert.Equal(0, server.ReadByte());
            Assert.Equal((byte)PvpRoomMode.Sport, server.ReadByte());
            Assert.Equal(0, server.ReadInt());
            Assert.False(server.ReadBool());
            Assert.Equal((byte)PvRuleElement.TeamType.SEACH_INVALID, server.ReadByte());
            Assert.True(server.ReadBool());
            Assert.True(server.EndOfStream());

            var official = Body(new PvpListRequest(true, 3, PvpRoomMode.Officialpvp, 21));
            Assert.Equal(3, official.ReadByte());
            Assert.Equal((byte)PvpRoomMode.Officialpvp, official.ReadByte());
            Assert.Equal(21, official.ReadInt());
            Assert.True(official.ReadBool());
        }

        [Fact]
        public void CountResultReadsTheScoresInOrder()
        {
            var packet = Assert.IsType<PvpCountResultResponse>(Reply(PacketType.PACKET_TYPE_PVP_COUNT_RESULT, (int)ServerApiResult.GAMEAPIRESULT_OK, 30, 4, 18, 10, 2, 55, 21));
            Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, packet.result);
            Assert.Equal(30, packet.total_score.total_play);
            Assert.Equal(4, packet.total_score.day_play);
            Assert.Equal(18, packet.total_score.win);
            Assert.Equal(10, packet.total_score.lose);
            Assert.Equal(2, packet.total_score.draw);
            Assert.Equal(55, packet.total_score.kill);
            Assert.Equal(21, packet.total_score.death);
        }

        [Fact]
        public void AsfGuildBattleScoreGivesRestTimesInSecondsRankAndKills()
        {
            var packet = Assert.IsType<AsfGuildBattleGetScoreResponsePacket>(Reply(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, 90, 0, 3, 17));
            Assert.Equal(90, packet.restTime.TotalSeconds);
            Assert.Equal(0, packet.startRestTime.TotalSeconds);
            Assert.Equal(3, packet.rank);
            Assert.Equal(17, packet.totalCoreKill);
        }
    }
}

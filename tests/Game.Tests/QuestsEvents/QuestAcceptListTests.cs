using Xunit;

namespace Game.Tests.QuestsEvents
{
    // The accepted-quest list: each world quest's accept count is joined to the accepted quest of the same id;
    // an older server that sends no world columns still gives the accepted quests.
    public class QuestAcceptListTests
    {
        static BinaryInputStream Stream(System.Action<BinaryOutputStream> write)
        {
            var bytes = new ByteArrayOutputStream();
            write(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        static void Quest(BinaryOutputStream w, int questId, int mob1)
        {
            w.WriteInt(questId);
            w.WriteInt(mob1); w.WriteInt(0); w.WriteInt(0);
            w.WriteLongLong(0L);                // no time limit
            w.WriteBool(false);
            w.WriteInt(0); w.WriteInt(0); w.WriteInt(0);
            w.WriteBool(false);
            w.WriteBool(true);
        }

        [Fact]
        public void WorldAcceptCountsJoinTheAcceptedQuestOfTheSameId()
        {
            var reply = new QuestAcceptListResponse();
            reply.ReadResponse(Stream(w =>
            {
                w.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                w.WriteShort(2);
                Quest(w, 100, 3);
                Quest(w, 200, 0);
                w.WriteShort(1);
                w.WriteInt(200); w.WriteInt(42);
                w.WriteShort(1);
                w.WriteInt(200); w.WriteBool(true);
            }));

            Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, reply.result);
            Assert.Equal(new[] { 100, 200 }, System.Array.ConvertAll(reply.infoS, q => q.quest_id));
            Assert.Equal(3, reply.infoS[0].mob1_defeat);
            Assert.True(reply.infoS[0].accept_reserve);
            Assert.Equal(0, reply.infoS[0].world_accept_info.accept_cnt);
            Assert.Equal(42, reply.infoS[1].world_accept_info.accept_cnt);
            Assert.True(reply.wld_server_infoS[0].force_start);

            var older = new QuestAcceptListResponse();
            older.ReadResponse(Stream(w =>
            {
                w.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                w.WriteShort(1);
                Quest(w, 300, 1);
            }));
            Assert.Single(older.infoS);
            Assert.Null(older.world_infoS);
        }
    }
}

using Xunit;

namespace Game.Tests.Social
{
    // Chat: the channel travels as one byte both ways, and the chat log shows only the channels the filter lets through.
    public class ChatTests
    {
        static BinaryInputStream Stream(System.Action<BinaryOutputStream> write)
        {
            var bytes = new ByteArrayOutputStream();
            write(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        [Fact]
        public void WhisperCarriesChannelTargetAndStampAndTheReplyNamesTheChannel()
        {
            var request = new ChatRequestPacket(77, " ", "hello", (sbyte)ChatType.WHIS, 5);
            Assert.Equal(PacketType.PACKET_TYPE_CHAT, request.packetType);
            var server = Stream(request.WriteRequestBody);
            Assert.Equal(" ", server.ReadStdString(false));
            Assert.Equal("hello", server.ReadStdString(true));
            Assert.Equal((int)ChatType.WHIS, server.ReadByte());
            Assert.Equal(77, server.ReadInt());
            Assert.Equal(5, server.ReadInt());
            Assert.True(server.EndOfStream());

            var reply = new ChatResponsePacket();
            reply.ReadResponse(Stream(w =>
            {
                w.WriteByte(1);                     // GM flag
                w.WriteByte(0);
                w.WriteSeatNoLo(new SeatNo());
                w.WriteStdString("Alice", false);
                w.WriteStdString("to the guild", true);
                w.WriteByte((int)ChatType.GUILD);
                w.WriteInt(1234);
                w.WriteSeatNoHi(new SeatNo());
                w.WriteInt(0);
                w.WriteInt(9);
            }));
            Assert.Equal(ChatType.GUILD, (ChatType)reply.inChatType);
            Assert.True(reply.inCharacterIsGm);
            Assert.Equal("Alice", reply.inName);
            Assert.Equal("to the guild", reply.inMessage);
            Assert.Equal(1234, reply.inCharacterNo);
            Assert.Equal(9, reply.stampNo);
        }

        [Fact]
        public void FilterShowsOnlyTheChosenChannels()
        {
            var chat = new ChatDatas();
            chat.AddTextMessage("a", "say", ChatType.SAY, 1);
            chat.AddTextMessage("b", "guild", ChatType.GUILD, 2);
            chat.AddTextMessage("c", "line", ChatType.LINE, 3);     // a channel the log has no colour for is not kept
            Assert.Equal(2, chat.allLogDatas.Length);
            Assert.Equal(2, chat.displayDatas.Length);

            chat.SetDispMask(ChatType.GUILD);
            Assert.Equal(new[] { "guild" }, System.Array.ConvertAll(chat.displayDatas, log => log.message));

            chat.AddDispMask(ChatType.SAY);
            chat.RemoveDispMask(ChatType.GUILD);
            Assert.Equal(new[] { "say" }, System.Array.ConvertAll(chat.displayDatas, log => log.message));

            chat.SetDispMask(ChatType.ALL);
            Assert.Equal(2, chat.displayDatas.Length);
        }

        [Fact]
        public void SystemMessagesDoNotPushPlayerMessagesOutOfTheLog()
        {
            var chat = new ChatDatas();
            chat.AddTextMessage("a", "first say", ChatType.SAY, 1);
            for (int i = 0; i < ChatDatas.SystemLogMax + 10; i++)
            {
                chat.AddTextMessage("", "system " + i, ChatType.SYSTEM, 0);
            }

            var logs = chat.allLogDatas;
            Assert.Equal(ChatDatas.SystemLogMax + 1, logs.Length);
            Assert.Equal("first say", logs[0].message);
            Assert.Equal("system 10", logs[1].message);
        }
    }
}

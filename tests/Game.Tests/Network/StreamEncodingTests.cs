using Xunit;

namespace Game.Tests.Network
{
    // Request bodies are written big-endian, Java style, and read back the same way by the server.
    public class StreamEncodingTests
    {
        [Fact]
        public void MailPostBodyIsBigEndianWithOneAndTwoByteStringLengths()
        {
            var bytes = new ByteArrayOutputStream();
            new MailPostRequest(MailGroup.Friend, -2, "件名", "本文です", 0x0102030405060708L, 300)
                .WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();

            // group, tgt_no -2 as a big-endian int, then the title's 1-byte UTF-8 length
            Assert.Equal(new byte[] { (byte)MailGroup.Friend, 0xFF, 0xFF, 0xFF, 0xFE, 6 }, body[0..6]);
            // the message has a 2-byte length: 4 kana = 12 UTF-8 bytes
            Assert.Equal(new byte[] { 0x00, 0x0C }, body[12..14]);

            var server = new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
            Assert.Equal((byte)MailGroup.Friend, server.ReadByte());
            Assert.Equal(-2, server.ReadInt());
            Assert.Equal("件名", server.ReadStdString(false));
            Assert.Equal("本文です", server.ReadStdString(true));
            Assert.Equal(0x0102030405060708L, server.ReadLongLong());
            Assert.Equal(300, server.ReadShortAsInt());
            Assert.True(server.EndOfStream());
        }
    }
}

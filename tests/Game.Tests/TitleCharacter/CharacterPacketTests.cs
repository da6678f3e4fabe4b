using Xunit;

namespace Game.Tests.TitleCharacter
{
    // The title and character screens speak to the game server with these bodies; the server stand-in
    // reads them with the same classes.
    public class CharacterPacketTests
    {
        static BinaryInputStream Body(RequestPacket packet)
        {
            var bytes = new ByteArrayOutputStream();
            packet.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        static BinaryInputStream Stream(params byte[] body)
        {
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        [Fact]
        public void CharacterCreationBodyHasNameLooksJobFaceAndSet()
        {
            BinaryInputStream server = Body(new ChrAddRequestPacket("勇者", 1, 3, 4, 2, 5, 7, 258));

            Assert.Equal("勇者", server.ReadStdString(false));
            Assert.Equal(new byte[] { 1, 3, 4, 2, 5, 7 }, new[] { server.ReadByte(), server.ReadByte(), server.ReadByte(), server.ReadByte(), server.ReadByte(), server.ReadByte() });
            Assert.Equal(258, server.ReadInt());
            Assert.True(server.EndOfStream());
        }

        [Fact]
        public void CharacterCreationAnswerCarriesTheNumberOnlyWhenSent()
        {
            var made = new ChrAddResponsePacket();
            made.ReadResponse(Stream(0x10, 0, 0, 1, 2));
            Assert.Equal((byte)ChrAddResponsePacket.ChrAddResult.SUCCESS, made.inResult);
            Assert.Equal(258, made.CharacterNo);

            var refused = new ChrAddResponsePacket();
            refused.ReadResponse(Stream((byte)ChrAddResponsePacket.ChrAddResult.NAME_EXIST));
            Assert.Equal((byte)ChrAddResponsePacket.ChrAddResult.NAME_EXIST, refused.inResult);
            Assert.Equal(0, refused.CharacterNo);
        }

        [Fact]
        public void AuthBodyEndsWithThePlatformOnlyWhenOneIsSet()
        {
            var account = new AccountInfo();
            account.unique_id = "A123456789";
            account.token = "tok";

            account.auth_platform_type = AuthPlatformType.None;
            byte[] none = BodyBytes(new AuthRequest(account, null));
            account.auth_platform_type = AuthPlatformType.IPhone;
            byte[] iphone = BodyBytes(new AuthRequest(account, null));

            Assert.Equal(none.Length + 2, iphone.Length);
            Assert.Equal(new byte[] { 0, (byte)AuthPlatformType.IPhone }, iphone[none.Length..]);
        }

        static byte[] BodyBytes(RequestPacket packet)
        {
            var bytes = new ByteArrayOutputStream();
            packet.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            return bytes.toByteArray();
        }
    }
}

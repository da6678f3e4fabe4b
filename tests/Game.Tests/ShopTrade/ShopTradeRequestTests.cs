using Xunit;

namespace Game.Tests.ShopTrade
{
    // Trade and street-stall request bodies, read back the way the server reads them.
    public class ShopTradeRequestTests
    {
        static BinaryInputStream Body(RequestPacket request, out byte[] body)
        {
            var bytes = new ByteArrayOutputStream();
            request.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        [Fact]
        public void TradeListAsksForAKindOfListWithOptionalDisplayNumbers()
        {
            byte[] body;
            var server = Body(new TradeListRequest(10, 20, TradeListRequest.ListType.RESPONS_OF, new long[] { 0x0102030405060708L, 9L }), out _);
            Assert.Equal((byte)TradeListRequest.ListType.RESPONS_OF, server.ReadByte());
            Assert.Equal(10, server.ReadInt());
            Assert.Equal((byte)20, server.ReadByte());
            Assert.Equal((byte)2, server.ReadByte());
            Assert.Equal(0x0102030405060708L, server.ReadLongLong());
            Assert.Equal(9L, server.ReadLongLong());
            Assert.True(server.EndOfStream());

            // the own list is asked without display numbers: an empty list, not a missing one
            Body(new TradeListRequest(0, 20, TradeListRequest.ListType.OWN, null), out body);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 20, 0 }, body);
        }

        [Fact]
        public void StallPurchaseWithoutPasswordOrTicketSendsEmptyPasswordAndNoTicket()
        {
            var server = Body(new AuctionDownloadRequest((AuctionDisplayNo)77L, 3, true, null), out _);
            Assert.Equal(77L, server.ReadLongLong());
            Assert.Equal(3, server.ReadInt());
            Assert.True(server.ReadBool());
            Assert.Equal(string.Empty, server.ReadStdString(false));
            Assert.Equal(0L, server.ReadLongLong());
            Assert.True(server.EndOfStream());
        }
    }
}

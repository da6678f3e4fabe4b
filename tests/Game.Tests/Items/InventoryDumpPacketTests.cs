using Xunit;

namespace Game.Tests.Items
{
    // Item destroy (ItemDestroyWindow, IndividualItemDestroyBagWindow, EvolutionItemCountWindow) sends
    // InventoryDumpRequestPacket and switches on InventoryDumpResponsePacket.inResult.
    public class InventoryDumpPacketTests
    {
        [Fact]
        public void RequestBodyIsUniqueNoThenCount()
        {
            byte[] full = new GameConnection().MakeFullPacket(new InventoryDumpRequestPacket(0x0102030405060708L, 3));

            // the body ends the packet: the long unique number, then the short count (big endian)
            byte[] expected = { 1, 2, 3, 4, 5, 6, 7, 8, 0, 3 };
            byte[] tail = new byte[expected.Length];
            System.Array.Copy(full, full.Length - tail.Length, tail, 0, tail.Length);
            Assert.Equal(expected, tail);
            Assert.Equal(full.Length - 3, (full[1] << 8) | full[2]);
        }

        [Theory]
        [InlineData(16, InventoryDumpResponsePacket.Result.SUCCESS)]
        [InlineData(2, InventoryDumpResponsePacket.Result.DONT_ENOUGH_ITEM)]
        [InlineData(3, InventoryDumpResponsePacket.Result.RESULT_LOCK_EQUIP)]
        [InlineData(4, InventoryDumpResponsePacket.Result.NG_KEY_ITEM)]
        public void ResponseIsFoundByItsPacketTypeAndReadsTheResult(byte code, InventoryDumpResponsePacket.Result expected)
        {
            byte[] body = { code };
            var dis = new DataInputStream(new ByteArrayInputStream(body, body.Length));

            ResponsePacket packet = ResponsePacket.CreatePacket(PacketType.PACKET_TYPE_INVENTORYDUMP, dis, body.Length);

            var dump = Assert.IsType<InventoryDumpResponsePacket>(packet);
            Assert.Equal(expected, dump.inResult);
        }
    }
}

using Xunit;

namespace Game.Tests.Network
{
    // The sub-bag clean-up (CommonApi.AllDumpInSubbagItem -> CommonApi.InventoryItemDump) sends
    // InventoryItemDumpRequestPacket and reads the reply that ResponsePacket's map makes for INVENTORY_ITEM_DUMP2.
    public class InventoryItemDumpPacketTests
    {
        [Fact]
        public void RequestBodyIsUniqueNoCountThenInventoryType()
        {
            byte[] full = new GameConnection().MakeFullPacket(new InventoryItemDumpRequestPacket(0x0102030405060708L, 5, InventoryType.SUBBAG));

            byte[] expected = { 1, 2, 3, 4, 5, 6, 7, 8, 0, 0, 0, 5, (byte)InventoryType.SUBBAG };
            byte[] tail = new byte[expected.Length];
            System.Array.Copy(full, full.Length - tail.Length, tail, 0, tail.Length);
            Assert.Equal(expected, tail);
        }

        [Theory]
        [InlineData(16, InventoryItemDumpResponsePacket.Result.SUCCESS)]
        [InlineData(2, InventoryItemDumpResponsePacket.Result.IS_BATTLE)]
        public void ResponseIsMadeFromItsPacketType(byte code, InventoryItemDumpResponsePacket.Result expected)
        {
            byte[] body = { code };
            var dis = new DataInputStream(new ByteArrayInputStream(body, body.Length));

            ResponsePacket packet = ResponsePacket.CreatePacket(PacketType.PACKET_TYPE_INVENTORY_ITEM_DUMP2, dis, body.Length);

            var dump = Assert.IsType<InventoryItemDumpResponsePacket>(packet);
            Assert.Equal(expected, dump.result);
        }
    }
}

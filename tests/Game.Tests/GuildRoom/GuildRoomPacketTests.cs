using UnityEngine;
using Xunit;

namespace Game.Tests.GuildRoom
{
    // The guild room requests are written big-endian in the order the game server reads them.
    public class GuildRoomPacketTests
    {
        static BinaryInputStream Body(RequestPacket packet)
        {
            var bytes = new ByteArrayOutputStream();
            packet.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bytes)));
            byte[] body = bytes.toByteArray();
            return new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));
        }

        [Fact]
        public void LayoutChangeCarriesItemPlaceAndParentAttachment()
        {
            var packet = new GuildRoomHouseLayoutChangeRequestPacket(
                0x0102030405060708L, (int)GuildRoomLayoutChangeType.MoveToRoom, new Vector3(1.5f, -2f, 0.25f), 3, 77L, 2, 10, 11);
            Assert.Equal(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE, packet.packetType);

            var server = Body(packet);
            Assert.Equal(0x0102030405060708L, server.ReadLongLong());
            Assert.Equal((int)GuildRoomLayoutChangeType.MoveToRoom, server.ReadInt());
            Assert.Equal(1.5f, server.ReadJavaFloat());
            Assert.Equal(-2f, server.ReadJavaFloat());
            Assert.Equal(0.25f, server.ReadJavaFloat());
            Assert.Equal(3, server.ReadInt());
            Assert.Equal(77L, server.ReadLongLong());
            Assert.Equal(2, server.ReadInt());
            Assert.Equal(10, server.ReadInt());
            Assert.Equal(11, server.ReadInt());
            Assert.True(server.EndOfStream());
        }

        [Fact]
        public void FarmRequestsNameFacilityKindAndSectionBeforeTheItem()
        {
            var plant = Body(new GuildRoomFarmPlantSeedPacket(5, (int)GuildRoomFarmKind.kFish, 2, 9001, 123456789012L));
            Assert.Equal(5, plant.ReadInt());
            Assert.Equal((int)GuildRoomFarmKind.kFish, plant.ReadInt());
            Assert.Equal(2, plant.ReadInt());
            Assert.Equal(9001, plant.ReadInt());
            Assert.Equal(123456789012L, plant.ReadLongLong());
            Assert.True(plant.EndOfStream());

            var shorten = Body(new GuildRoomFarmTimeItemRequestPacket(5, (int)GuildRoomFarmKind.kMine, 0, 42L));
            Assert.Equal(5, shorten.ReadInt());
            Assert.Equal((int)GuildRoomFarmKind.kMine, shorten.ReadInt());
            Assert.Equal(0, shorten.ReadInt());
            Assert.Equal(42L, shorten.ReadLongLong());
            Assert.True(shorten.EndOfStream());
        }

        [Fact]
        public void HouseCreateSendsSlotCategoryGpAndWhereTheKeyComesFrom()
        {
            var server = Body(new GuildRoomHouseCreateRequestPacket(1, 4, 2500, 310001, true));
            Assert.Equal(1, server.ReadInt());
            Assert.Equal(4, server.ReadInt());
            Assert.Equal(2500, server.ReadInt());
            Assert.Equal(310001, server.ReadInt());
            Assert.True(server.ReadBool());
            Assert.True(server.EndOfStream());
        }
    }
}

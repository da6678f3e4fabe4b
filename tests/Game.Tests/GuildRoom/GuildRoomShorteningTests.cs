using Xunit;

namespace Game.Tests.GuildRoom
{
    // The time-shortening flow buys only what the bag and the warehouse lack.
    public class GuildRoomShorteningTests
    {
        [Fact]
        public void ShortageIsUseMinusBagAndWarehouseNeverBelowZero()
        {
            var select = new GuildRoomField.SelectShorteningItemManager();
            select.amount_bag = 2;
            select.amount_garage = 1;

            select.use_amount = 5;
            Assert.Equal(2, select.shortage_amount);

            select.use_amount = 3;
            Assert.Equal(0, select.shortage_amount);

            select.use_amount = 1;
            Assert.Equal(0, select.shortage_amount);
        }
    }
}

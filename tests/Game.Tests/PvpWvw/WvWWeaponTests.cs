using Xunit;

namespace Game.Tests.PvpWvw
{
    // Building a siege weapon (WvWBuildWeaponMenu) shows the monster of the player's force: the force
    // number is the player's team number in the WvW world.
    public class WvWWeaponTests
    {
        [Fact]
        public void EachForceBuildsItsOwnMonsterAndOthersTheRedOne()
        {
            var weapon = new WvWWeaponElement { wvwRedMobNo = 101, wvwBlueMobNo = 102, wvwGreenMobNo = 103 };

            Assert.Equal(101, weapon.GetMobNo((int)WvWForceType.RED));
            Assert.Equal(102, weapon.GetMobNo((int)WvWForceType.BLUE));
            Assert.Equal(103, weapon.GetMobNo((int)WvWForceType.GREEN));
            Assert.Equal(101, weapon.GetMobNo((int)WvWForceType.NONE));
        }
    }
}

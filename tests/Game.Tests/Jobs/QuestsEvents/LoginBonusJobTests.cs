using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class LoginBonusJobTests
    {
        [Fact]
        public void LoginBonusOpensFromTheMenuOnThePageOfTheTotalLoginDayTheServerSent()
        {
            FieldWorld.Enter();
            int asked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, (rq, so) =>
            {
                asked++;
                so.WriteInt(3);     // chain_total_gain_count
                so.WriteInt(3);     // chain_total_login_count
                so.WriteInt(33);    // total_login_gain_count
                so.WriteInt(40);    // total_login_count
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                Assert.NotNull(window);
                LoginBonusTotalChip[] chips = null;
                Assert.True(FieldWorld.Run(() => (chips = window.GetComponentsInChildren<LoginBonusTotalChip>(true)).Length == 30 && chips[0].Day != 0, 10f));
                // 33 bonuses gained: the total list shows its 2nd page of 30 days, 31..60
                Assert.Equal(2, asked);
                Assert.Equal(31, chips[0].Day);
                Assert.Equal(60, chips.Last().Day);
            }
            finally { FieldWorld.Leave(); }
        }

        // LoginBonuss: day 40 is the final day; day 3 gives 500 coins, 800 from the second cycle on
        [Fact]
        public void AfterTheFinalDayTheTotalLoginListStartsOverWithTheSecondCycleRewards()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, (rq, so) =>
            {
                so.WriteInt(3); so.WriteInt(3);
                so.WriteInt(45);    // 45 bonuses gained: the 5th day of the second cycle
                so.WriteInt(50);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                LoginBonusTotalChip[] chips = null;
                Assert.True(FieldWorld.Run(() => (chips = window.GetComponentsInChildren<LoginBonusTotalChip>(true)).Length == 30 && chips[0].Day != 0, 10f));
                Assert.Equal(41, chips[0].Day);
                Assert.Equal("800", chips[2].transform.Find("m_CountLabel").GetComponent<UILabel>().text);
            }
            finally { FieldWorld.Leave(); }
        }
    }
}

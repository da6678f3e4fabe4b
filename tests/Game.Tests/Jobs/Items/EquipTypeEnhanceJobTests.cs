using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipTypeEnhanceJobTests
    {
        [Fact]
        public void BlacksmithTypeEnhanceOffersTheWornEquipment()
        {
            FieldWorld.Enter();
            ItemServer.AnswerBag(new ItemServer.Item(601, 2001, 1), new ItemServer.Item(602, 2001, 1), new ItemServer.Item(501, 1001, 3));
            ItemServer.Equipped[(int)EquipListResponsePacket.EquipParts.RIGHT] = 601;
            try
            {
                ItemServer.TalkTo(5002);           // the blacksmith
                UpgradeUISelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null && menu.transform.Find("TypeEnhanceButton").gameObject.activeSelf, 10f));
                Player.Click(menu.transform.Find("TypeEnhanceButton").gameObject);

                // only the worn sword, on its part; the sword in the bag is not worn
                EquipTypeEnhanceItemSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<EquipTypeEnhanceItemSelectBar>()).Length > 0, 10f));
                Assert.Single(bars);
                Assert.Equal(EquipListResponsePacket.EquipParts.RIGHT, bars[0].EquipParts);
                Assert.Equal(601, EquipTypeEnhanceManager.inst.EquipItemList[(int)EquipListResponsePacket.EquipParts.RIGHT].Bag.Value.itemUniqueNo);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipUpgradeJobTests
    {
        [Fact]
        public void BlacksmithUpgradeListsTheUpgradableEquipmentOfTheBag()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (1001, 3));
            try
            {
                FieldWorld.TalkTo(5002);           // the blacksmith
                UpgradeUISelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null && menu.transform.Find("UpgradeButton").gameObject.activeSelf, 10f));
                Player.Click(menu.transform.Find("UpgradeButton").gameObject);

                // the sword can be upgraded, the potion not
                EQUpgradeItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<EQUpgradeItemBar>().Where(b => b.gameObject.activeSelf && b.isEnableSelect).ToArray()).Length > 0, 10f));
                Assert.Single(bars);
                Assert.Equal(held[0].Uid, bars[0].Item.itemUniqueNo);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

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
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("UpgradeButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("UpgradeButton").gameObject);

                // the sword can be upgraded, the potion not
                EQUpgradeSelectWindow select = null;
                EQUpgradeItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EQUpgradeSelectWindow>()) != null
                    && (bars = select.GetComponentsInChildren<EQUpgradeItemBar>().Where(b => b.isEnableSelect).ToArray()).Length > 0, 10f));
                Assert.Equal(new[] { held[0].Uid }, bars.Select(b => b.Item.itemUniqueNo).ToArray());

                // its close button leads back to the blacksmith
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(select.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => EQUpgradeWindowManager.inst == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                EquipArousalJobTests.CloseTheBlacksmith(menu);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

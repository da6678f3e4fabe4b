using System.Linq;
using Game.Tests.Support;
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
            ItemServer.AnswerBag(new ItemServer.Item(601, 2001, 1), new ItemServer.Item(501, 1001, 3));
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
                Assert.Equal(601, bars[0].Item.itemUniqueNo);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipTypeEnhanceJobTests
    {
        [Fact]
        public void BlacksmithTypeEnhanceWithNothingWornOffersNoEquipment()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (2001, 1), (1001, 3));
            // (the server stand-in answers the equipment list itself: nothing is worn)
            try
            {
                FieldWorld.TalkTo(5002);           // the blacksmith
                UpgradeUISelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null && menu.transform.Find("TypeEnhanceButton").gameObject.activeSelf, 10f));
                Player.Click(menu.transform.Find("TypeEnhanceButton").gameObject);

                // only worn equipment can be enhanced: the swords in the bag are not offered, the list holds the empty bar
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<NameBar>().Any(b => b.gameObject.activeInHierarchy), 10f));
                Assert.Empty(Object.FindObjectsOfType<EquipTypeEnhanceItemSelectBar>());
                Assert.All(EquipTypeEnhanceManager.inst.EquipItemList, info => Assert.True(info.isEmpty));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

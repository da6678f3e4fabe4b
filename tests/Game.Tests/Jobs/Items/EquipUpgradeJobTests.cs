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
        // the blacksmith's upgrade: the sword, 3 upgrade stones (100 exp each, ItemLevels.json: 100 a level) for 300 G
        [Fact]
        public void BlacksmithUpgradesTheSwordWithTheStonesChosen()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4101, 3), (1001, 3));
            ItemServer.Alice.Money = 1000;
            try
            {
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("UpgradeButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("UpgradeButton").gameObject);

                // the sword can be upgraded, the stones and the potion not; it is chosen
                EQUpgradeSelectWindow select = null;
                EQUpgradeItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EQUpgradeSelectWindow>()) != null
                    && (bars = select.GetComponentsInChildren<EQUpgradeItemBar>().Where(b => b.isEnableSelect).ToArray()).Length > 0, 10f));
                Assert.Equal(new[] { held[0].Uid }, bars.Select(b => b.Item.itemUniqueNo).ToArray());
                Player.Click(select.transform.Find("Buttons/OKButton").gameObject);

                // the material window offers the stones; a click takes all 3 of them (the item detail option, on by default)
                EQUpgradeItemSelectWindow materials = null;
                EQUpgradeItemBar stone = null;
                Assert.True(FieldWorld.Run(() => (materials = Object.FindObjectOfType<EQUpgradeItemSelectWindow>()) != null
                    && (stone = materials.GetComponentsInChildren<EQUpgradeItemBar>().FirstOrDefault(b => b.Item.itemUniqueNo == held[1].Uid)) != null, 10f));
                FieldWorld.Run(() => false, 0.5f);     // as a user looks before clicking (the window takes clicks from its first frame on)
                Player.Click(stone.gameObject);
                Assert.True(FieldWorld.Run(() => materials.MaterialList.Count == 1, 5f));
                Assert.Equal(3, materials.MaterialList[0].itemCount);
                Player.Click(materials.transform.Find("Buttons/OKButton").gameObject);

                // the check window's yes: the server upgrades the sword to +3 and takes the stones and 300 G
                EQUpgradeCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<EQUpgradeCheckWindow>()) != null, 5f));
                Player.Click(check.transform.Find("YesButton").gameObject);
                EQUpgradeResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<EQUpgradeResultWindow>()) != null, 10f));
                Assert.Equal(3, held[0].Upgrade);
                Assert.Equal(700, ItemServer.Alice.Money);
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 4101);

                // its OK leads back to the upgrade choice, whose close button back to the blacksmith
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(select.transform.Find("Buttons/CloseButton").gameObject);
                UpgradeUISelectMenu blacksmith = null;
                Assert.True(FieldWorld.Run(() => EQUpgradeWindowManager.inst == null && (blacksmith = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                EquipArousalJobTests.CloseTheBlacksmith(blacksmith);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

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
        // the blacksmith's type enhance of the sword worn: the race 獣 (ItemTypeEnhances.json row 1, 2 upgrade stones)
        [Fact]
        public void BlacksmithEnhancesTheWornSwordAgainstBeasts()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4101, 3), (2001, 1));
            ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT] = held[0].Uid;
            try
            {
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("TypeEnhanceButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("TypeEnhanceButton").gameObject);

                // only the worn sword is offered
                EquipTypeEnhanceItemSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<EquipTypeEnhanceItemSelectBar>()).Length > 0, 10f));
                Assert.Equal(new[] { EquipListResponsePacket.EquipParts.RIGHT }, bars.Select(b => b.EquipParts).ToArray());
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(bars[0].gameObject);

                // the races: none, 獣, 虫; 獣, OK, then the confirmation's OK
                EquipTypeEnhanceTypeSelectMenu types = null;
                Assert.True(FieldWorld.Run(() => (types = Object.FindObjectOfType<EquipTypeEnhanceTypeSelectMenu>()) != null, 5f));
                NameBar[] races = types.GetComponentsInChildren<NameBar>();
                Assert.Equal(new[] { StringTable.GetStringTable(StringTable.TableData.None), "獣", "虫" }, races.Select(b => b.NameText).ToArray());
                Player.Click(races[1].gameObject);
                Assert.True(FieldWorld.Run(() => types.transform.Find("OKButton").GetComponent<Collider>().enabled, 5f));
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(types.transform.Find("OKButton").gameObject);
                EquipTypeEnhanceConfirmMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<EquipTypeEnhanceConfirmMenu>()) != null, 5f));
                Player.Click(confirm.transform.Find("OKButton").gameObject);

                // the server gave the sword the race and took 2 stones; after the report the sword is offered no more
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(1, held[0].MonsterType);
                Assert.Equal(1, held[1].Count);
                Player.Click(done.transform.Find("Button").gameObject);
                EquipTypeEnhanceItemSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EquipTypeEnhanceItemSelectMenu>()) != null
                    && Object.FindObjectsOfType<NameBar>().Any(b => b.gameObject.activeInHierarchy) && Object.FindObjectsOfType<EquipTypeEnhanceItemSelectBar>().Length == 0, 10f));

                Player.Click(select.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipTypeEnhanceManager.inst == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                EquipArousalJobTests.CloseTheBlacksmith(menu);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

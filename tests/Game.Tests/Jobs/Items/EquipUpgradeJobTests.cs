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
        // the blacksmith's upgrade: the sword (+1, as every fresh one), 3 upgrade stones (100 exp each, ItemLevels.json: 100 a
        // level) for 300 G
        [Fact]
        public void BlacksmithUpgradesTheSwordWithTheStonesChosen()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4101, 3), (1001, 3));
            ItemServer.Alice.Money = 1000;
            try
            {
                EQUpgradeSelectWindow select;
                EQUpgradeItemSelectWindow materials = TheStonesForTheSword(held, out select);
                Player.Click(materials.transform.Find("Buttons/OKButton").gameObject);

                // the check window's yes: the server upgrades the sword to +4 and takes the stones and 300 G
                EQUpgradeCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<EQUpgradeCheckWindow>()) != null, 5f));
                Player.Click(check.transform.Find("YesButton").gameObject);
                EQUpgradeResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<EQUpgradeResultWindow>()) != null, 10f));
                Assert.Equal(4, held[0].Upgrade);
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

        // the same upgrade with 40 G, short of its 300 G: refused (所持金が足りません。); its OK gives the material choice back, as
        // it was (the stones chosen), whose back leads to the upgrade choice, whose close to the blacksmith, whose close to the HUD;
        // the server kept the sword, the stones and the money
        [Fact]
        public void BlacksmithRefusesTheUpgradeForTooLittleMoney()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4101, 3), (1001, 3));
            ItemServer.Alice.Money = 40;
            try
            {
                EQUpgradeSelectWindow select;
                EQUpgradeItemSelectWindow materials = TheStonesForTheSword(held, out select);
                Player.Click(materials.transform.Find("Buttons/OKButton").gameObject);
                OkWindowExec refused = null;
                Assert.True(FieldWorld.Run(() => (refused = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the upgrade was not refused");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UPG_FAIL_MONEY_LOW), refused.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.False(materials.gameObject.activeSelf);
                FieldWorld.Tap(refused.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => refused == null && materials.gameObject.activeInHierarchy, 5f), "the material choice did not come back");
                Assert.Equal(3, materials.MaterialList.Single().itemCount);
                Assert.Null(Object.FindObjectOfType<EQUpgradeCheckWindow>());
                Assert.Equal((1, 40), (held[0].Upgrade, ItemServer.Alice.Money));
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == 4101 && b.Count == 3);

                FieldWorld.Tap(materials.transform.Find("Buttons/BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the upgrade choice did not come back");
                FieldWorld.Tap(select.transform.Find("Buttons/CloseButton").gameObject);
                UpgradeUISelectMenu blacksmith = null;
                Assert.True(FieldWorld.Run(() => EQUpgradeWindowManager.inst == null && (blacksmith = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f), "the blacksmith did not come back");
                Assert.False(UIManager.MainUIVisible);
                EquipArousalJobTests.CloseTheBlacksmith(blacksmith);
                Assert.True(FieldWorld.Run(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the HUD did not come back");
            }
            finally { ItemServer.Leave(); }
        }

        // the blacksmith's まとめて強化 (bulk upgrade) of the sword: the material window is not shown, the code takes the caps and the
        // plain sword no longer wanted (fresh: +1, no exp gathered; a weapon of another type would be kept as rare), warns that all
        // of them go and asks; they give their upg_exp (20 a cap, 30 half as much again for a sword of its own: 125 exp for 110 G),
        // the server upgrades the sword to +2 (25 over) and takes the caps and the other sword, and the result says so
        [Fact]
        public void BlacksmithBulkUpgradesTheSwordWithTheCapsNoLongerWanted()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (3001, 1), (3001, 1), (3001, 1), (3001, 1), (2001, 1));
            ItemServer.Alice.Money = 1000;
            try
            {
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("UpgradeButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("UpgradeButton").gameObject);
                EQUpgradeSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EQUpgradeSelectWindow>()) != null
                    && select.GetComponentsInChildren<EQUpgradeItemBar>().Any(b => b.isEnableSelect && b.Item.itemUniqueNo == held[0].Uid), 10f), "the sword was not offered");
                FieldWorld.Tap(select.transform.Find("Buttons/BulkOKButton").gameObject);

                OKWindowWithFrame warning = null;
                Assert.True(FieldWorld.Run(() => (warning = Object.FindObjectOfType<OKWindowWithFrame>()) != null, 5f), "the bulk upgrade was not announced");
                Assert.Equal(held.Skip(1).Select(b => b.Uid).OrderBy(u => u), EQUpgradeWindowManager.inst.ItemSelectWindow.MaterialList.Select(b => b.itemUniqueNo).OrderBy(u => u));
                FieldWorld.Tap(warning.transform.Find("OKButton").gameObject);
                EQUpgradeCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<EQUpgradeCheckWindow>()) != null && check.gameObject.activeInHierarchy, 5f), "the upgrade was not asked");
                FieldWorld.Tap(check.transform.Find("YesButton").gameObject);

                EQUpgradeResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<EQUpgradeResultWindow>()) != null
                    && result.transform.Find("AfterParamLabel").GetComponent<UILabel>().text.StartsWith("Lv[FFFF00]2[-]([FFFF00]25[-]%)"), 10f), "the result was not shown");
                Assert.Equal((2, 25, 890), (held[0].Upgrade, held[0].Exp, ItemServer.Alice.Money));
                Assert.Equal(new[] { held[0].Uid }, ItemServer.Alice.Bag.Select(b => b.Uid).ToArray());

                FieldWorld.Tap(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the upgrade choice did not come back");
                FieldWorld.Tap(select.transform.Find("Buttons/CloseButton").gameObject);
                UpgradeUISelectMenu blacksmith = null;
                Assert.True(FieldWorld.Run(() => EQUpgradeWindowManager.inst == null && (blacksmith = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f), "the blacksmith did not come back");
                EquipArousalJobTests.CloseTheBlacksmith(blacksmith);
            }
            finally { ItemServer.Leave(); }
        }

        // the blacksmith's upgrade: the sword can be upgraded, the stones and the potion not; it is chosen, and the material window
        // offers the stones, of which a click takes all 3 (the item detail option, on by default)
        static EQUpgradeItemSelectWindow TheStonesForTheSword(BagItem[] held, out EQUpgradeSelectWindow select)
        {
            UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
            Assert.True(FieldWorld.Run(() => menu.transform.Find("UpgradeButton").gameObject.activeInHierarchy, 5f));
            Player.Click(menu.transform.Find("UpgradeButton").gameObject);

            EQUpgradeSelectWindow choice = null;
            EQUpgradeItemBar[] bars = null;
            Assert.True(FieldWorld.Run(() => (choice = Object.FindObjectOfType<EQUpgradeSelectWindow>()) != null
                && (bars = choice.GetComponentsInChildren<EQUpgradeItemBar>().Where(b => b.isEnableSelect).ToArray()).Length > 0, 10f));
            Assert.Equal(new[] { held[0].Uid }, bars.Select(b => b.Item.itemUniqueNo).ToArray());
            Player.Click(choice.transform.Find("Buttons/OKButton").gameObject);
            select = choice;

            EQUpgradeItemSelectWindow materials = null;
            EQUpgradeItemBar stone = null;
            Assert.True(FieldWorld.Run(() => (materials = Object.FindObjectOfType<EQUpgradeItemSelectWindow>()) != null
                && (stone = materials.GetComponentsInChildren<EQUpgradeItemBar>().FirstOrDefault(b => b.Item.itemUniqueNo == held[1].Uid)) != null, 10f));
            FieldWorld.Run(() => false, 0.5f);     // as a user looks before clicking (the window takes clicks from its first frame on)
            Player.Click(stone.gameObject);
            Assert.True(FieldWorld.Run(() => materials.MaterialList.Count == 1, 5f));
            Assert.Equal(3, materials.MaterialList[0].itemCount);
            return materials;
        }
    }
}

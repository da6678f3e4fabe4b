using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipArousalJobTests
    {
        // at level 60 the blacksmith's arousal lists the parts to awaken; with nothing worn on the ornament its arousal button
        // says so, and the close buttons lead back out of the blacksmith
        [Fact]
        public void BlacksmithArousalListsThePartsAndSaysWhenNothingIsWorn()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2001, 1));
            Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 60;
            try
            {
                UpgradeUISelectMenu menu = TalkToTheBlacksmith();
                EquipArousalSelectMenu select = OpenTheArousal(menu);
                Assert.Equal(new[] { "頭", "体", "手", "足", "装飾品" }, select.GetComponentsInChildren<ItemBarBase>().Select(b => b.NameLabel.text).ToArray());

                // the ornament (chosen first: the last bar made) wears nothing
                Player.Click(select.transform.Find("Buttons/ArousalButton").gameObject);
                OkWindowExec none = null;
                Assert.True(FieldWorld.Run(() => (none = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string text = StringTable.GetStringTable((StringTable.TableData)4413);
                Assert.NotEmpty(text);
                Assert.Equal(text, none.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(none.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => none == null && select.gameObject.activeInHierarchy, 5f));

                Player.Click(select.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipArousalManager.m_Instance == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                CloseTheBlacksmith(menu);
            }
            finally
            {
                alice.Level = level;
                ItemServer.Leave();
            }
        }

        // the head wears the leather cap (the server's equipment list): no evolution recipe makes it of another item, so its
        // arousal is told that the materials are missing
        [Fact]
        public void BlacksmithArousalOfTheWornCapSaysItHasNoMaterials()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((3001, 1));
            Character alice = ItemServer.Alice;
            alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD] = held[0].Uid;
            short level = alice.Level;
            alice.Level = 60;
            try
            {
                UpgradeUISelectMenu menu = TalkToTheBlacksmith();
                EquipArousalSelectMenu select = OpenTheArousal(menu);

                // the head's bar chosen
                Player.Click(select.GetComponentsInChildren<ItemBarBase>().Single(b => b.NameLabel.text == "頭").gameObject);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(select.transform.Find("Buttons/ArousalButton").gameObject);
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string text = StringTable.GetStringTable((StringTable.TableData)4459);
                Assert.NotEmpty(text);
                Assert.Equal(text, refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => refusal == null && select.gameObject.activeInHierarchy, 5f));

                Player.Click(select.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipArousalManager.m_Instance == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                CloseTheBlacksmith(menu);
            }
            finally
            {
                alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD] = 0;
                alice.Level = level;
                ItemServer.Leave();
            }
        }

        // the mithril helm worn (item level 6 at +10, the evolution recipe 3 groups it with the helm it evolves into) is awakened
        // with a second one at +10, an awakening stone and an orb of strength (ItemArousals.json, rank 6): the server takes
        // the materials and counts the helm awakened once; the result names it
        [Fact]
        public void BlacksmithAwakensTheWornHelmWithASecondHelmAStoneAndAnOrb()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((3011, 1), (3011, 1), (4102, 1), (4103, 1));
            held[0].Upgrade = held[1].Upgrade = 10;    // upgraded to their most, which a new character's helms are not
            Character alice = ItemServer.Alice;
            alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD] = held[0].Uid;
            short level = alice.Level;
            alice.Level = 60;
            try
            {
                UpgradeUISelectMenu menu = TalkToTheBlacksmith();
                EquipArousalSelectMenu select = OpenTheArousal(menu);
                Player.Click(select.GetComponentsInChildren<ItemBarBase>().Single(b => b.NameLabel.text == "頭").gameObject);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(select.transform.Find("Buttons/ArousalButton").gameObject);

                // the material, the stone and the orb, each chosen in the item list its place opens
                Choose("EquipArousalMaterialSelectInfo", "ItemBarBase", held[1].Uid);
                Choose("EquipArousalStoneSelectInfo", "ItemBarBase_", held[2].Uid);
                Choose("EquipArousalOrbSelectInfo", "ItemBarBase_", held[3].Uid);

                YesNoWindowWithMultiMessage confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(confirm.transform.Find("YesButton").gameObject);

                OKWindowWithItemBar result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<OKWindowWithItemBar>()) != null, 10f));
                Assert.Equal(1, held[0].Arousal);
                Assert.Equal(new[] { held[0].Uid }, alice.Bag.Select(b => b.Uid).ToArray());
                string text = StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_ArousalResult_message);
                Assert.NotEmpty(text);
                Assert.Equal(text, result.transform.Find("Message").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipArousalManager.m_Instance == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 10f));
                CloseTheBlacksmith(menu);
            }
            finally
            {
                alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD] = 0;
                alice.Level = level;
                ItemServer.Leave();
            }
        }

        // in the material window of that view: its place (a bar of that name), the item of that unique number in the item list
        // it opens, OK there, then the window's OK
        static void Choose(string view, string place, long uid)
        {
            EquipArousalMaterialSelectInfo window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectsOfType<EquipArousalMaterialSelectInfo>().FirstOrDefault(w => w.name == view)) != null, 10f), view);
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(window.GetComponentsInChildren<ItemBarBase>().First(b => b.name.StartsWith(place)).gameObject);
            ItemSelectWindow items = null;
            Assert.True(FieldWorld.Run(() => (items = Object.FindObjectOfType<ItemSelectWindow>()) != null && items.gameObject.activeInHierarchy, 5f), view);
            FieldWorld.Run(() => false, 0.3f);
            ItemBarBase bar = items.GetComponentsInChildren<ItemBarBase>().First(b => b.ItemInfo.itemUniqueNo == uid);
            Player.Click(bar.gameObject);
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(items.transform.Find("OKButton").gameObject);
            Assert.True(FieldWorld.Run(() => window.gameObject.activeInHierarchy, 5f), view);
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(window.transform.Find("OKButton").gameObject);
        }

        // below the release level (55 without a Consts row) a new character (level 1) is told so, and its OK leads back
        [Fact]
        public void BlacksmithArousalIsRefusedBelowTheReleaseLevel()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2001, 1));
            try
            {
                UpgradeUISelectMenu menu = TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("ArousalButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("ArousalButton").gameObject);
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(EquipArousalManager.m_Instance);
                Assert.Null(Object.FindObjectOfType<EquipArousalSelectMenu>());

                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => EquipArousalManager.m_Instance == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 5f));
                CloseTheBlacksmith(menu);
            }
            finally { ItemServer.Leave(); }
        }

        // its close button, once the menu shows its buttons (after the arousal release check)
        internal static void CloseTheBlacksmith(UpgradeUISelectMenu menu)
        {
            FieldWorld.Tap(menu.transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => menu == null, 5f));
        }

        // the blacksmith's arousal button, once the blacksmith has told of its release (the first time a character comes)
        static EquipArousalSelectMenu OpenTheArousal(UpgradeUISelectMenu menu)
        {
            OkWindowExec notice = null;
            if (FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 2f))
            {
                Player.Click(notice.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => notice == null, 5f));
            }
            Assert.True(FieldWorld.Run(() => menu.transform.Find("ArousalButton").gameObject.activeInHierarchy, 5f));
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(menu.transform.Find("ArousalButton").gameObject);

            EquipArousalSelectMenu select = null;
            Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EquipArousalSelectMenu>()) != null && select.gameObject.activeInHierarchy, 10f));
            FieldWorld.Run(() => false, 0.3f);
            return select;
        }

        internal static UpgradeUISelectMenu TalkToTheBlacksmith()
        {
            FieldNpc.Talk(5002);
            UpgradeUISelectMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 10f));
            return menu;
        }
    }
}

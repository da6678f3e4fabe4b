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
            GameObject close = menu.transform.Find("CloseButton").gameObject;
            Assert.True(FieldWorld.Run(() => close.activeInHierarchy, 5f));
            Player.Click(close);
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

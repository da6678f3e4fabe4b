using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipArousalJobTests
    {
        [Fact]
        public void BlacksmithArousalIsRefusedBelowTheReleaseLevelAndLeadsBackToTheBlacksmith()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1));
            try
            {
                FieldWorld.TalkTo(5002);           // the blacksmith
                UpgradeUISelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null && menu.transform.Find("ArousalButton").gameObject.activeSelf, 10f));
                Player.Click(menu.transform.Find("ArousalButton").gameObject);

                // a new character (level 1) is below the release level (55 without a Consts row): told so, no part list
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(EquipArousalManager.m_Instance);
                Assert.Null(Object.FindObjectOfType<EquipArousalSelectMenu>());

                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => EquipArousalManager.m_Instance == null && Object.FindObjectOfType<UpgradeUISelectMenu>() != null, 5f));
                // the blacksmith's close gives the field back
                Player.Click(Object.FindObjectOfType<UpgradeUISelectMenu>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UpgradeUISelectMenu>() == null && UIManager.MainUIVisible, 5f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

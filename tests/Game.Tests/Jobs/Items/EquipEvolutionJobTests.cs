using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipEvolutionJobTests
    {
        [Fact]
        public void BlacksmithEvolutionOffersTheEquipmentAnEvolutionRecipeTakes()
        {
            FieldWorld.Enter();
            // the sword is the first material of evolution recipe 2 (ServerResources/dat/Recipes), the potion of none
            BagItem[] held = ItemServer.Hold((2001, 1), (1001, 3));
            try
            {
                FieldWorld.TalkTo(5002);           // the blacksmith
                UpgradeUISelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null && menu.transform.Find("EvolutionButton").gameObject.activeSelf, 10f));
                Player.Click(menu.transform.Find("EvolutionButton").gameObject);

                // the equipment select window's bars
                EquipEvolutionEquipSelectBar.BarMetaData[] offered = null;
                Assert.True(FieldWorld.Run(() => (offered = Object.FindObjectsOfType<EquipEvolutionEquipSelectBar>().Where(b => b.gameObject.activeInHierarchy && b.MetaData != null)
                    .Select(b => (EquipEvolutionEquipSelectBar.BarMetaData)b.MetaData).ToArray()).Length > 0, 10f));
                Assert.Single(offered);
                Assert.Equal(held[0].Uid, offered[0].item_info.itemUniqueNo);
            }
            finally
            {
                if (EquipEvolutionMenuManager.Inst != null) Object.Destroy(EquipEvolutionMenuManager.Inst.gameObject);
                ItemServer.Leave();
            }
        }
    }
}

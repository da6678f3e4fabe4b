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
        // the blacksmith's evolution: the sword is the first material of recipe 2 (Recipes.json: the sword and 2 slime
        // jellies, 100 G, into a silver sword); the potion is the material of no evolution
        [Fact]
        public void BlacksmithEvolvesTheSwordIntoASilverSword()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4001, 3), (1001, 3));
            ItemServer.Alice.Money = 1000;
            try
            {
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("EvolutionButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("EvolutionButton").gameObject);

                // the equipment select window offers the sword only, by its name at its level (a fresh one's, 1); its bar, then the
                // detail's decide button
                EquipEvolutionEquipSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<EquipEvolutionEquipSelectBar>().Where(b => b.gameObject.activeInHierarchy && b.MetaData != null).ToArray()).Length > 0, 10f));
                Assert.Equal(new[] { held[0].Uid }, bars.Select(b => ((EquipEvolutionEquipSelectBar.BarMetaData)b.MetaData).item_info.itemUniqueNo).ToArray());
                Assert.Equal("ブロンズソード Lv1", bars[0].GetComponentInChildren<ItemBarBase>(true).NameLabel.text);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(bars[0].gameObject);
                EquipEvolutionItemDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<EquipEvolutionItemDetailWindow>()) != null, 5f));
                Player.Click(detail.transform.Find("DecideButton").gameObject);

                // the recipe menu lists recipe 2 and finds its materials held; its evolution button, then the confirmation's
                EquipEvolutionMenu recipes = null;
                ClientRecipeContainer recipe = null;
                Assert.True(FieldWorld.Run(() => (recipes = Object.FindObjectOfType<EquipEvolutionMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (recipe = Object.FindObjectsOfType<ClientRecipeContainer>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.recipe_element != null)) != null, 10f));
                Assert.Equal(2, recipe.recipe_element.recipe_no);
                Assert.True(recipes.transform.Find("Buttons/EvolutionButton").GetComponent<Collider>().enabled);
                Player.Click(recipes.transform.Find("Buttons/EvolutionButton").gameObject);
                EquipEvolutionConfirmMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<EquipEvolutionConfirmMenu>()) != null, 5f));
                Player.Click(confirm.transform.Find("EvolutionButton").gameObject);

                // the server made the silver sword of the sword and 2 jellies for 100 G, at the level its result shows
                EquipEvolutionResultSuccessMenu success = null;
                Assert.True(FieldWorld.Run(() => (success = Object.FindObjectOfType<EquipEvolutionResultSuccessMenu>()) != null, 10f));
                Assert.Equal("シルバーソードLv 1", success.GetComponentInChildren<EquipEvolutionDispBar>(true).NameLabel.text);
                Assert.Equal(new[] { 4001, 1001, 2002 }, ItemServer.Alice.Bag.Select(b => b.No).ToArray());
                Assert.Equal(1, ItemServer.Alice.Bag[2].Upgrade);
                Assert.Equal(1, held[1].Count);
                Assert.Equal(900, ItemServer.Alice.Money);

                // its OK closes the evolution back to the blacksmith's menu
                Player.Click(success.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipEvolutionMenuManager.Inst == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 10f));
                EquipArousalJobTests.CloseTheBlacksmith(menu);
            }
            finally
            {
                if (EquipEvolutionMenuManager.Inst != null) Object.Destroy(EquipEvolutionMenuManager.Inst.gameObject);
                ItemServer.Leave();
            }
        }
    }
}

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
        // jellies, 100 G, into a silver sword); the potion is the material of no evolution. Short of the 100 G, the recipe
        // menu says so, its evolution button off; with the money, the sword chosen again, it evolves
        [Fact]
        public void BlacksmithEvolvesTheSwordIntoASilverSword()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (4001, 3), (1001, 3));
            ItemServer.Alice.Money = 50;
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
                EquipEvolutionMenu recipes = ChooseTheSword(bars[0]);
                Assert.Equal("素材か所持金が足りません", recipes.transform.Find("m_EvolutionStateLabel").GetComponent<UILabel>().text);
                Assert.False(recipes.transform.Find("Buttons/EvolutionButton").GetComponent<Collider>().enabled);
                ItemServer.Alice.Money = 1000;
                Player.Click(recipes.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => !recipes.gameObject.activeSelf, 5f));

                // with the money, the recipe menu finds the materials and money held; its evolution button, then the confirmation's
                recipes = ChooseTheSword(bars[0]);
                Assert.True(FieldWorld.Run(() => recipes.transform.Find("Buttons/EvolutionButton").GetComponent<Collider>().enabled, 5f), "the evolution was not offered");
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

        // an evolution that takes, besides the sword, a rune sword and then an accessory (recipe 2 so in the client's data, the
        // leather cap an accessory): the rune sword chosen in the material select menu, its OK offers the menu again for the
        // second material, the cap
        [Fact]
        public void TheMaterialSelectAsksForTheAccessoryAfterTheWeapon()
        {
            FieldWorld.Enter();
            ClientRecipesElement recipe = GlobalResources.instance.clientRecipesData.find(2);
            ClientRecipesElement.CreateMaterialInfo[] materials = recipe.createMaterialInfos;
            ItemElement cap = GlobalResources.instance.itemData.find(3001);
            byte capKind = cap.itemsubKind;
            BagItem[] held = ItemServer.Hold((2001, 1), (2010, 1), (3001, 1), (4001, 3));
            ItemServer.Alice.Money = 1000;
            try
            {
                recipe.createMaterialInfos = new[] { materials[0], new ClientRecipesElement.CreateMaterialInfo { item_no = 2010, need_count = 1 },
                    new ClientRecipesElement.CreateMaterialInfo { item_no = 3001, need_count = 1 }, materials[1], materials[2] };
                cap.itemsubKind = (byte)ItemElementBase.NewItemSubKind.ACCESSORY;
                UpgradeUISelectMenu menu = EquipArousalJobTests.TalkToTheBlacksmith();
                Assert.True(FieldWorld.Run(() => menu.transform.Find("EvolutionButton").gameObject.activeInHierarchy, 5f));
                Player.Click(menu.transform.Find("EvolutionButton").gameObject);
                EquipEvolutionEquipSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<EquipEvolutionEquipSelectBar>().Where(b => b.gameObject.activeInHierarchy && b.MetaData != null).ToArray()).Length > 0, 10f));
                EquipEvolutionMenu recipes = ChooseTheSword(bars[0]);
                Assert.True(FieldWorld.Run(() => recipes.transform.Find("Buttons/EvolutionButton").GetComponent<Collider>().enabled, 5f), "the evolution was not offered");
                Player.Click(recipes.transform.Find("Buttons/EvolutionButton").gameObject);

                // the first material select offers the rune sword; its bar, then OK
                EquipEvolutionMatSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<EquipEvolutionMatSelectMenu>()) != null, 5f));
                UILabel title = select.transform.Find("LeftTitleLabel").GetComponent<UILabel>();
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_TITLE), 1), title.text);
                ItemBarBase bar = select.GetComponentsInChildren<ItemBarBase>().Single();
                Assert.Equal(held[1].Uid, bar.ItemInfo.itemUniqueNo);
                Player.Click(bar.gameObject);
                Player.Click(select.transform.Find("OKButton").gameObject);

                // the second material select offers the cap
                Assert.True(FieldWorld.Run(() => title.text == string.Format(StringTable.GetStringTable(StringTable.TableData.EVOLUTION_MAT_SELECT_TITLE), 2), 5f),
                    "the accessory material was not asked for; shown: " + (Object.FindObjectOfType<EquipEvolutionConfirmMenu>() != null ? "the confirm menu" : title.text));
                Assert.True(select.gameObject.activeSelf);
                Assert.Equal(new[] { held[2].Uid }, select.GetComponentsInChildren<ItemBarBase>().Select(b => b.ItemInfo.itemUniqueNo).ToArray());

                // back to the recipes, the equipment select and the blacksmith's menu, which closes
                Player.Click(select.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => recipes.gameObject.activeSelf, 5f));
                Player.Click(recipes.transform.Find("Buttons/CloseButton").gameObject);
                EquipEvolutionEquipSelectWindow window = Object.FindObjectOfType<EquipEvolutionEquipSelectWindow>();
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf, 5f));
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => EquipEvolutionMenuManager.Inst == null && (menu = Object.FindObjectOfType<UpgradeUISelectMenu>()) != null, 10f));
                EquipArousalJobTests.CloseTheBlacksmith(menu);
            }
            finally
            {
                recipe.createMaterialInfos = materials;
                cap.itemsubKind = capKind;
                if (EquipEvolutionMenuManager.Inst != null) Object.Destroy(EquipEvolutionMenuManager.Inst.gameObject);
                ItemServer.Leave();
            }
        }

        // the sword's bar, then the detail's decide button: the recipe menu lists recipe 2
        static EquipEvolutionMenu ChooseTheSword(EquipEvolutionEquipSelectBar bar)
        {
            FieldWorld.Run(() => false, 0.5f);
            Player.Click(bar.gameObject);
            EquipEvolutionItemDetailWindow detail = null;
            Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<EquipEvolutionItemDetailWindow>()) != null, 5f));
            Player.Click(detail.transform.Find("DecideButton").gameObject);
            EquipEvolutionMenu recipes = null;
            ClientRecipeContainer recipe = null;
            Assert.True(FieldWorld.Run(() => (recipes = Object.FindObjectOfType<EquipEvolutionMenu>()) != null && recipes.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                && (recipe = Object.FindObjectsOfType<ClientRecipeContainer>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.recipe_element != null)) != null, 10f));
            Assert.Equal(2, recipe.recipe_element.recipe_no);
            return recipes;
        }
    }
}

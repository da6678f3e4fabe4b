using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CraftJobTests
    {
        [Fact]
        public void ProductionNpcListsTheRecipeCategoriesOfItsShopAndTheRecipesOfTheFirst()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            try
            {
                // the craftsman of shop 1: recipe 1 (category 薬) is his; the evolution recipe belongs to no NPC shop
                FieldWorld.TalkTo(5003);
                CreateItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<CreateItemBar>().Where(b => b.gameObject.activeInHierarchy).ToArray()).Length > 0, 10f));
                Assert.Equal(new[] { "薬" }, bars.Select(b => b.transform.Find("Label").GetComponent<UILabel>().text).ToArray());

                // the first category is selected: its recipes are listed
                UILabel recipes = Object.FindObjectOfType<CreateCategoryWindow>().transform.Find("RecipeListLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => recipes.text.Contains("ポーション"), 5f));
            }
            finally
            {
                if (CreateWindowManager.m_inst != null) Object.Destroy(CreateWindowManager.m_inst.gameObject);
                ItemServer.Leave();
            }
        }
    }
}

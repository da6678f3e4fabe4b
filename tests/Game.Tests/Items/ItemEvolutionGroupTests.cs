using System.Reflection;
using Xunit;

namespace Game.Tests.Items
{
    // Equipment arousal (EquipArousalManager) only offers materials of the target's evolution line:
    // the items joined by evolution recipes (material 0 -> products).
    [Collection("Engine")]
    public class ItemEvolutionGroupTests
    {
        static ClientRecipesElement Recipe(ClientRecipesElement.RecipeType type, int baseItemNo, params int[] productNos)
        {
            var recipe = new ClientRecipesElement();
            recipe.recipeType = type;
            recipe.createMaterialInfos = new[] { new ClientRecipesElement.CreateMaterialInfo { item_no = baseItemNo, need_count = 1 } };
            recipe.createProductInfos = System.Array.ConvertAll(productNos, no => new ClientRecipesElement.CreateProductInfo { item_no = no, min_num = 1, max_num = 1 });
            return recipe;
        }

        [Fact]
        public void EvolutionRecipesJoinTheirItemsIntoOneGroup()
        {
            var recipes = new ClientRecipesData();
            typeof(MasterData<ClientRecipesElement>)
                .GetProperty("elements", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(recipes, new[] {
                    Recipe(ClientRecipesElement.RecipeType.Evolution, 101, 102),
                    Recipe(ClientRecipesElement.RecipeType.Evolution, 102, 103),
                    Recipe(ClientRecipesElement.RecipeType.Evolution, 201, 202),
                    Recipe(ClientRecipesElement.RecipeType.Npc, 301, 101),
                });

            GlobalResources resources = GlobalResources.instance;
            ClientRecipesData saved = resources.clientRecipesData;
            resources.clientRecipesData = recipes;
            try
            {
                ItemEvolutionGroupDefList groups = ItemEvolutionGroupDefList.Create(resources);

                Assert.True(ItemEvolutionGroupDefList.IsSameGroup(101, 103, groups));
                Assert.False(ItemEvolutionGroupDefList.IsSameGroup(101, 202, groups));
                // a crafting (non-evolution) recipe joins nothing
                Assert.False(ItemEvolutionGroupDefList.IsSameGroup(301, 101, groups));
                Assert.True(ItemEvolutionGroupDefList.IsExistSameGroup(202, groups));
                Assert.False(ItemEvolutionGroupDefList.IsExistSameGroup(301, groups));
            }
            finally
            {
                resources.clientRecipesData = saved;
            }
        }
    }
}

using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CraftJobTests
    {
        // the craftsman (shop 1): category 薬, recipe 1 (a potion of 2 slime jellies for 10 G), create, yes, yes
        [Fact]
        public void CraftsmanMakesAPotionOfTwoSlimeJellies()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            ItemServer.Alice.Money = 100;
            try
            {
                FieldNpc.Talk(5003);
                CreateCategoryWindow categories = null;
                Assert.True(FieldWorld.Run(() => (categories = Object.FindObjectOfType<CreateCategoryWindow>()) != null
                    && Object.FindObjectsOfType<CreateItemBar>().Any(b => b.gameObject.activeInHierarchy), 10f));
                Assert.Equal(new[] { "薬" }, Object.FindObjectsOfType<CreateItemBar>().Where(b => b.gameObject.activeInHierarchy)
                    .Select(b => b.transform.Find("Label").GetComponent<UILabel>().text).ToArray());
                Player.Click(categories.transform.Find("EnterButton").gameObject);

                CreateItemSelectWindow recipes = null;
                Assert.True(FieldWorld.Run(() => (recipes = Object.FindObjectOfType<CreateItemSelectWindow>()) != null, 5f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(recipes.transform.Find("CreateButton").gameObject);
                CreateCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<CreateCheckWindow>()) != null, 5f));
                Player.Click(check.transform.Find("YesButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                // the server took 2 jellies and 10 G and put a potion into the bag; the success window names it
                CreateSuccessWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<CreateSuccessWindow>()) != null, 10f));
                Assert.Equal(5, held[0].Count);
                Assert.Equal(90, ItemServer.Alice.Money);
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == 1001 && b.Count == 1);
                Assert.Equal("ポーション x 1", done.transform.Find("ItemNameLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (CreateWindowManager.m_inst != null) CreateWindowManager.m_inst.Delete();
                ItemServer.Alice.Money = 0;   // a new character's money again
                ItemServer.Leave();
            }
        }
    }
}

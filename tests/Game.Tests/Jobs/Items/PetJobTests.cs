using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class PetJobTests
    {
        // the pet collection from the menu: the slime is collected, the wolf not; the slime's description shows the status
        // its Pets.json script adds at level 1 (HP 120)
        [Fact]
        public void PetCollectionShowsTheCollectedPetsAndDescribesTheFirst()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            lock (ItemServer.Alice.PetCollection) { ItemServer.Alice.PetCollection.Clear(); ItemServer.Alice.PetCollection.Add(1); }
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.PET_COLLECTS);
                PetCollectionMenu menu = null;
                ItemDescPanel desc = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PetCollectionMenu>()) != null
                    && (desc = menu.GetComponentInChildren<ItemDescPanel>()) != null && desc.DescText.Contains("ぷるぷる"), 10f));

                PetCollectionBar[] bars = menu.GetComponentsInChildren<PetCollectionBar>().Where(b => b.gameObject.activeSelf).ToArray();
                Assert.Equal(2, bars.Length);
                Assert.Equal(1, bars[0].Element.pet_no);
                Assert.Null(bars[1].Element);
                Assert.Contains(":120\n", desc.DescText);

                // closed by its close button: the main UI is back
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

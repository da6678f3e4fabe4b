using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    // Element strengthening used from the item bag's detail window: the job looks in the bag for equipment of the stone's
    // element to strengthen; with none it says the material is missing instead of opening the
    // ElementUpgradeWindow, and its OK returns to the bag.
    [Collection("Field")]
    public class WeaponCustomJobTests
    {
        [Fact]
        public void UsingAnElementStoneWithoutElementEquipmentSaysTheMaterialIsMissing()
        {
            FieldWorld.Enter();
            bool mainUIVisible = UIManager.MainUIVisible;
            BagItem[] held = ItemServer.Hold((5040, 1));
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                OkWindowExec missing = null;
                Assert.True(FieldWorld.Run(() => (missing = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Null(Object.FindObjectOfType<ElementUpgradeWindow>());
                Assert.False(bag.gameObject.activeSelf);
                Assert.Equal("属性を強化できる装備がありません。", missing.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                Player.Click(missing.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => missing == null && bag.gameObject.activeSelf && detail.gameObject.activeSelf, 5f));
            }
            finally
            {
                ItemServer.Leave();
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = mainUIVisible;
            }
        }
    }
}

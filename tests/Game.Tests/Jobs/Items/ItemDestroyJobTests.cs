using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemDestroyJobTests
    {
        // the bag from the main menu: the potion's detail, its destroy button, the count (all 3), destroy, yes
        [Fact]
        public void DestroyingAnItemFromItsDetailDumpsItAndTheBagNoLongerListsIt()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((1001, 3), (4001, 7));
            try
            {
                ItemBagWindow bag = ItemBagJobTests.OpenBag(2);
                ItemDetailWindow detail = ItemBagJobTests.ClickBar(bag, held[0].Uid);
                Player.Click(detail.transform.Find("DestroyButton").gameObject);
                ItemDestroyWindow destroy = null;
                Assert.True(FieldWorld.Run(() => (destroy = Object.FindObjectOfType<ItemDestroyWindow>()) != null, 5f));
                Player.Click(destroy.transform.Find("DestroyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                // the server dumped the 3 potions
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(new[] { 4001 }, ItemServer.Alice.Bag.Select(b => b.No).ToArray());

                // closing the report lists the bag again without the potion
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Assert.Equal(held[1].Uid, bag.GetItemBagInfos()[0].itemUniqueNo);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

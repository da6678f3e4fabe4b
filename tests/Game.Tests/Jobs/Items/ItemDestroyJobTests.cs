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
        // the bag from the main menu: the potion's detail, its destroy button, the count (all 3, down to 1), destroy, yes
        [Fact]
        public void DestroyingOneOfThePotionsLeavesTwoInTheBag()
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
                CountInput count = destroy.GetComponentInChildren<CountInput>();
                Assert.Equal(3, count.NowCnt);
                Player.Click(count.transform.Find("DownButton").gameObject);
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(count.transform.Find("DownButton").gameObject);
                Assert.Equal(1, count.NowCnt);
                Assert.False(count.isEnableDownArrow);
                Player.Click(destroy.transform.Find("DestroyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                // the server dumped one potion
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(2, held[0].Count);

                // closing the report lists the bag again with the two left
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => !bag.IsUseClick && bag.GetItemBagInfos().Any(b => b.itemUniqueNo == held[0].Uid && b.itemCount == 2), 10f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

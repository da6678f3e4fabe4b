using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemDestroyJobTests
    {
        [Fact]
        public void DestroyingAnItemFromItsDetailDumpsItAndTheBagNoLongerListsIt()
        {
            FieldWorld.Enter();
            ItemServer.AnswerBag(new ItemServer.Item(501, 1001, 3), new ItemServer.Item(502, 4001, 7));
            long dumpedUid = 0;
            int dumpedCount = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTORYDUMP, PacketType.PACKET_TYPE_INVENTORYDUMP, (rq, so) => {
                dumpedUid = rq.ReadLongLong();
                dumpedCount = rq.ReadShort();
                ItemServer.Bag.RemoveAll(item => item.uid == dumpedUid);
                so.WriteByte((int)InventoryDumpResponsePacket.Result.SUCCESS);
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 2 && !bag.IsUseClick, 10f));

                // the potion's bar, then the detail window's destroy button, the destroy window's, and yes
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == 501).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("DestroyButton").gameObject);
                ItemDestroyWindow destroy = null;
                Assert.True(FieldWorld.Run(() => (destroy = Object.FindObjectOfType<ItemDestroyWindow>()) != null, 5f));
                Player.Click(destroy.transform.Find("DestroyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(501, dumpedUid);
                Assert.Equal(3, dumpedCount);

                // closing the report lists the bag again without the potion
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Assert.Equal(502, bag.GetItemBagInfos()[0].itemUniqueNo);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class WarehouseJobTests
    {
        [Fact]
        public void WarehouseNpcOpensTheStorageListingTheBagAndTheStoredItems()
        {
            FieldWorld.Enter();
            ItemServer.AnswerBag(new ItemServer.Item(501, 1001, 3), new ItemServer.Item(502, 4001, 7));
            ItemServer.Garage.Add(new ItemServer.Item(701, 2001, 1));
            try
            {
                FieldWorld.TalkTo(5001);           // the warehouse keeper
                WarehouseDepositWindow deposit = null;
                WarehouseDrawerWindow drawer = null;
                Assert.True(FieldWorld.Run(() => (deposit = Object.FindObjectOfType<WarehouseDepositWindow>()) != null && deposit.IsInit
                    && (drawer = Object.FindObjectOfType<WarehouseDrawerWindow>()) != null && drawer.IsInit, 10f));

                Assert.Equal(new long[] { 501, 502 }, deposit.BagItemList.ConvertAll(b => b.itemUniqueNo).ToArray());
                Assert.Equal("1/50", drawer.transform.Find("m_BagFrameValLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                WarehouseWindowManager manager = Object.FindObjectOfType<WarehouseWindowManager>();
                if (manager != null) manager.CloseAll();
                ItemServer.Leave();
            }
        }
    }
}

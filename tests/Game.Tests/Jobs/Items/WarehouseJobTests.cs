using Game.Tests.Support;
using GameServer;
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
            BagItem[] held = ItemServer.Hold((1001, 3), (4001, 7));
            // the stand-in keeps no warehouse yet (GARAGE_LIST_BY_PAGE, the server's): one sword stored
            BagItem[] stored = { new BagItem { Uid = 701, No = 2001, Count = 1 } };
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) => {
                rq.ReadByte();
                int page = rq.ReadInt();
                GameSession.WriteItemPage(so, stored, 50, rq.ReadShort(), page);
            });
            try
            {
                FieldWorld.TalkTo(5001);           // the warehouse keeper
                WarehouseDepositWindow deposit = null;
                WarehouseDrawerWindow drawer = null;
                Assert.True(FieldWorld.Run(() => (deposit = Object.FindObjectOfType<WarehouseDepositWindow>()) != null && deposit.IsInit
                    && (drawer = Object.FindObjectOfType<WarehouseDrawerWindow>()) != null && drawer.IsInit, 10f));

                Assert.Equal(new long[] { held[0].Uid, held[1].Uid }, deposit.BagItemList.ConvertAll(b => b.itemUniqueNo).ToArray());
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

using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemExchangeJobTests
    {
        [Fact]
        public void ExchangeNpcListsTheLineupOfItsFirstCategoryWithTheCostItemsHeld()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            try
            {
                // the exchanger of shop 1: category 1 trades a potion for 3 slime jellies; the bag holds 7 of them
                FieldWorld.TalkTo(5004);
                ItemExchange.LineupBar.BarMetaData[] lineup = null;
                Assert.True(FieldWorld.Run(() => (lineup = Object.FindObjectsOfType<ItemExchange.LineupBar>().Where(b => b.gameObject.activeInHierarchy && b.MetaData != null)
                    .Select(b => (ItemExchange.LineupBar.BarMetaData)b.MetaData).ToArray()).Length > 0, 10f));
                Assert.Single(lineup);
                Assert.Equal(1001, lineup[0].item_no);
                Assert.Equal(4001, lineup[0].cost_item_no);
                Assert.Equal(3, lineup[0].cost_item_need_count);
                Assert.Equal(7, lineup[0].cost_item_possession_count);
            }
            finally
            {
                ItemExchange.ItemExchangeWindow window = Object.FindObjectOfType<ItemExchange.ItemExchangeWindow>();
                if (window != null) window.Delete();
                ItemServer.Leave();
            }
        }
    }
}

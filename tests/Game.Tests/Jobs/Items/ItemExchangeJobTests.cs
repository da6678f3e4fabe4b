using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemExchangeJobTests
    {
        // the exchanger (shop 1): category 1 trades a potion for 3 slime jellies; the bag holds 7 of them
        [Fact]
        public void ExchangerTradesThreeSlimeJelliesForAPotion()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            try
            {
                FieldNpc.Talk(5004);
                ItemExchange.LineupBar lineup = null;
                Assert.True(FieldWorld.Run(() => (lineup = Object.FindObjectsOfType<ItemExchange.LineupBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.MetaData != null)) != null, 10f));
                ItemExchange.LineupBar.BarMetaData meta = (ItemExchange.LineupBar.BarMetaData)lineup.MetaData;
                Assert.Equal(1001, meta.item_no);
                Assert.Equal(7, meta.cost_item_possession_count);
                ItemExchange.ItemExchangeWindow window = Object.FindObjectOfType<ItemExchange.ItemExchangeWindow>();

                // the lineup's status preview, its OK (exchangeable), the caution's yes
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(lineup.gameObject);
                ItemExchange.StatusPreviewWindow preview = null;
                Assert.True(FieldWorld.Run(() => (preview = Object.FindObjectOfType<ItemExchange.StatusPreviewWindow>()) != null, 5f));
                Assert.True(preview.transform.Find("OKButton").GetComponent<Collider>().enabled);
                Player.Click(preview.transform.Find("OKButton").gameObject);
                YesNoWindowWithMultiMessage caution = null;
                Assert.True(FieldWorld.Run(() => (caution = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f));
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(caution.transform.Find("Yes").gameObject);

                // the server took 3 jellies and gave the potion, and the report says so; after it the lineup counts 4 jellies held
                OKWindowWithMultiMessage report = null;
                Assert.True(FieldWorld.Run(() => (report = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f));
                Assert.Equal("交換しました。", report.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(4, held[0].Count);
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == 1001 && b.Count == 1);
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(report.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeInHierarchy && ((ItemExchange.LineupBar.BarMetaData)lineup.MetaData).cost_item_possession_count == 4, 10f));

                // its close button ends the talk
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class ItemBagJobTests
    {
        [Fact]
        public void ItemBagOpensFromTheMenuListingTheBagTheServerSent()
        {
            FieldWorld.Enter();
            ItemServer.AnswerBag(new ItemServer.Item(501, 1001, 3), new ItemServer.Item(502, 4001, 7));
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 2, 10f));

                string[] names = bag.GetComponentsInChildren<ItemInfoBar>().Where(b => b.gameObject.activeSelf)
                    .Select(b => b.transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text).ToArray();
                Assert.Contains(names, n => n.Contains("ポーション"));
                Assert.Contains(names, n => n.Contains("スライムゼリー"));
                Assert.Equal("2/100", bag.transform.Find("m_FrameLabel").GetComponent<UILabel>().text);
            }
            finally { ItemServer.Leave(); }
        }
    }
}

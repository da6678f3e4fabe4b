using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class RecycleJobTests
    {
        // the recycler (5005): its menu shows the points held; trade, the shop's potion (10 P) chosen first, OK, yes: the
        // potion comes into the bag for 10 of the 100 points
        [Fact]
        public void RecyclerTradesPointsForTheShopsPotion()
        {
            FieldWorld.Enter();
            ItemServer.Hold((4001, 3));
            ItemServer.Alice.RecyclePoint = 100;
            try
            {
                RecyclePoint.RecyclePointTopMenu top = TalkToTheRecycler();
                Assert.Equal(100, RecyclePoint.RecyclePointManager.instance.PossessionRecyclePoint);
                Player.Click(top.transform.Find("TradeButton").gameObject);

                RecyclePoint.RecyclePointTradeMenu trade = null;
                Assert.True(FieldWorld.Run(() => (trade = Object.FindObjectOfType<RecyclePoint.RecyclePointTradeMenu>()) != null
                    && trade.transform.Find("UsePoint").GetComponent<UILabel>().text == "10", 10f));
                RecyclePoint.RecyclePointBar[] products = trade.GetComponentsInChildren<RecyclePoint.RecyclePointBar>().Where(b => b.gameObject.activeInHierarchy).ToArray();
                Assert.Equal(new[] { 1001 }, products.Select(b => b.itemID).ToArray());
                Assert.Equal("100", trade.transform.Find("PossessionPoint").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(trade.transform.Find("OKButton").gameObject);

                YesNoExec yes = null;
                Assert.True(FieldWorld.Run(() => (yes = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(yes.transform.Find("Yes").gameObject);

                RecyclePoint.RecyclePointConvertResultMenu result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<RecyclePoint.RecyclePointConvertResultMenu>()) != null, 10f));
                Assert.Equal("90", result.transform.Find("PossessionPoint").GetComponent<UILabel>().text);
                Assert.Equal(90, ItemServer.Alice.RecyclePoint);
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == 1001 && b.Count == 1);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => trade.gameObject.activeInHierarchy, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(trade.transform.Find("CloseButton").gameObject);
                CloseTheRecycler(top);
            }
            finally { ItemServer.Leave(); }
        }

        // convert: the bag's items that give points are listed (the jelly, 5 P; the potion gives none), with the points held;
        // the jelly chosen (all 3), OK, the confirmation's OK: 15 points more, the jelly gone, and the chosen list empty again
        [Fact]
        public void RecyclerConvertsTheJellyToPoints()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 3), (1001, 2));
            ItemServer.Alice.RecyclePoint = 100;
            try
            {
                RecyclePoint.RecyclePointTopMenu top = TalkToTheRecycler();
                Player.Click(top.transform.Find("ConvertButton").gameObject);

                RecyclePoint.RecyclePointConvertMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<RecyclePoint.RecyclePointConvertMenu>()) != null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                RecyclePoint.RecyclePointBar[] choices = menu.transform.Find("ChoiceList").GetComponentsInChildren<RecyclePoint.RecyclePointBar>()
                    .Where(b => b.gameObject.activeInHierarchy && !b.IsNoneBar).ToArray();
                Assert.Equal(new[] { held[0].Uid }, choices.Select(b => b.ItemInfo.itemUniqueNo).ToArray());
                Assert.Equal("5 P", choices[0].transform.Find("Point").GetComponent<UILabel>().text);
                Assert.Equal("100", menu.transform.Find("PossessionPoint").GetComponent<UILabel>().text);

                Player.Click(choices[0].gameObject);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("OKButton").GetComponent<Collider>().enabled, 5f));
                Assert.Equal("[FFFFFF]15", menu.transform.Find("SelectPoint").GetComponent<UILabel>().text);
                RecyclePoint.RecyclePointBar none = menu.transform.Find("ChoiceList").GetComponentsInChildren<RecyclePoint.RecyclePointBar>().Single(b => b.gameObject.activeInHierarchy);
                Assert.Equal("選べるアイテムがありません", none.transform.Find("Reason").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("OKButton").gameObject);

                RecyclePoint.RecyclePointConfirmConvertItemMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<RecyclePoint.RecyclePointConfirmConvertItemMenu>()) != null, 5f));
                Assert.Equal("15", confirm.transform.Find("Point").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(confirm.transform.Find("OKButton").gameObject);

                RecyclePoint.RecyclePointConvertResultMenu result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<RecyclePoint.RecyclePointConvertResultMenu>()) != null, 10f));
                Assert.Equal("115", result.transform.Find("PossessionPoint").GetComponent<UILabel>().text);
                Assert.Equal(115, ItemServer.Alice.RecyclePoint);
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 4001);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy, 5f));
                // the chosen list is emptied and says so again
                FieldWorld.Run(() => false, 0.2f);
                RecyclePoint.RecyclePointBar chosen = menu.transform.Find("SelectedList").GetComponentsInChildren<RecyclePoint.RecyclePointBar>().SingleOrDefault(b => b.gameObject.activeInHierarchy);
                Assert.NotNull(chosen);
                Assert.Equal("素材にできるアイテムがありません", chosen.transform.Find("Reason").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                CloseTheRecycler(top);
            }
            finally { ItemServer.Leave(); }
        }

        // the trade list's check box (交換できない商品を表示しない) hides what the points held cannot buy: with 5 points the
        // potion (10 P) is listed until the box is checked
        [Fact]
        public void RecyclerTradeListsCheckBoxHidesWhatThePointsCannotBuy()
        {
            FieldWorld.Enter();
            ItemServer.Alice.RecyclePoint = 5;
            try
            {
                RecyclePoint.RecyclePointTopMenu top = TalkToTheRecycler();
                Player.Click(top.transform.Find("TradeButton").gameObject);
                RecyclePoint.RecyclePointTradeMenu trade = null;
                System.Func<int[]> listed = () => trade.GetComponentsInChildren<RecyclePoint.RecyclePointBar>()
                    .Where(b => b.gameObject.activeInHierarchy && !b.IsNoneBar).Select(b => b.itemID).ToArray();
                Assert.True(FieldWorld.Run(() => (trade = Object.FindObjectOfType<RecyclePoint.RecyclePointTradeMenu>()) != null
                    && trade.transform.Find("UsePoint").GetComponent<UILabel>().text == "10", 10f));
                Assert.Equal(new[] { 1001 }, listed());
                Transform box = trade.transform.Find("NotTradeUnDispCheckBox");
                Assert.Equal("交換できない商品を表示しない", box.Find("Label").GetComponent<UILabel>().text);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(box.gameObject);
                Assert.True(FieldWorld.Run(() => listed().Length == 0, 5f));

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(trade.transform.Find("CloseButton").gameObject);
                CloseTheRecycler(top);
            }
            finally { ItemServer.Leave(); }
        }

        internal static RecyclePoint.RecyclePointTopMenu TalkToTheRecycler()
        {
            FieldNpc.Talk(5005);
            RecyclePoint.RecyclePointTopMenu top = null;
            Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<RecyclePoint.RecyclePointTopMenu>()) != null && ConnectingDialogBase.Inst == null, 10f));
            FieldWorld.Run(() => false, 0.2f);
            return top;
        }

        // the top menu comes back and its close button ends the talk
        internal static void CloseTheRecycler(RecyclePoint.RecyclePointTopMenu top)
        {
            Assert.True(FieldWorld.Run(() => top.transform.Find("CloseButton").gameObject.activeInHierarchy, 5f));
            FieldWorld.Run(() => false, 0.2f);
            Player.Click(top.transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => top == null && !SceneManager.invalidGamePlay, 5f));
        }
    }
}

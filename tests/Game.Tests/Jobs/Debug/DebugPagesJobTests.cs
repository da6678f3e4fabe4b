using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    // the OnGUI debug pages (DefenseDebug, EquipSetDebug, ItemSearchDebug, LeagueDebug, PvRankingDebug) share one way
    // of working: the host's --debug-page draws a page in the field, its buttons (--click-gui) call the feature's
    // CommonApi and log the answer to chat
    [Collection("Field")]
    public class DebugPagesJobTests
    {
        [Fact]
        public void EquipSetDebugPageSavesWhatIsEquippedIntoTheChosenSet()
        {
            FieldWorld.Enter();
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "EquipSetDebug" });
            runner.steps.Enqueue(new Runner.GuiClick { text = "装備セット\n保存通信\n(1)" });
            try
            {
                Assert.True(runner.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message.StartsWith("CommonApi.SaveEquipSetStart=")), 10f));
                Assert.Contains(GameSystem.inst.chatDatas.allLogDatas, e => e.message == "CommonApi.SaveEquipSetStart=" + ServerApiResult.GAMEAPIRESULT_OK);
            }
            finally
            {
                Object.Destroy(GameObject.Find("EquipSetDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                FieldWorld.Leave();
            }
        }

        // the item search's second page: a name typed into its field (--type-gui), its search lists the items of that name,
        // and a found item's "１コ獲得" gives one into the bag, which lists it; the steps, given while the player goes into
        // another field (the meadow, field 2), wait for that field's login
        [Fact]
        public void ItemSearchDebugPageFindsAnItemByItsNameAndGivesOne()
        {
            FieldWorld.Enter();
            Items.ItemServer.Hold();
            CommonApi.MapChange(2);
            Assert.True(FieldWorld.Run(() => !NetManager.inst.isLogin, 10f), "the field change did not start");
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "ItemSearchDebug" });
            runner.steps.Enqueue(new Runner.GuiClick { text = ">>" });
            runner.steps.Enqueue(new Runner.GuiTyping { label = "名前:", text = "ゼリー" });
            runner.steps.Enqueue(new Runner.GuiClick { text = "検索" });
            runner.steps.Enqueue(new Runner.GuiClick { text = "１コ獲得" });
            try
            {
                Assert.True(runner.Run(() => runner.steps.Count == 0, 40f), "the page did not find the item");
                ItemBagWindow bag = Items.ItemBagJobTests.OpenBag(1);
                Assert.Contains(bag.GetItemBagInfos(), b => b.itemNo == 4001 && b.itemCount == 1);
            }
            finally
            {
                Object.Destroy(GameObject.Find("ItemSearchDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                Items.ItemServer.Leave();
                FieldWorld.ReturnHome();
            }
        }
    }
}

using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class DPRepairJobTests
    {
        // the guild map transporter (124) with DP spent (40 left, as the guild dungeons' transports leave it: a new character
        // has full DP): its menu's DP repair with no repair item held says so; close ends the talk
        [Fact]
        public void GuildMapMenuRepairsNoDpWithoutARepairItem()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3));
            ItemServer.Alice.Dp = 40;
            try
            {
                FieldNpc.Talk(124);
                FieldNpc.ReadToTheEnd();
                GuildDedicatedMapMenu menu = null;
                GameObject repair = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<GuildDedicatedMapMenu>()) != null
                    && (repair = menu.transform.Find("DPRepairButton").gameObject).GetComponent<Collider>().enabled, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(repair);

                OkWindowExec lack = null;
                Assert.True(FieldWorld.Run(() => (lack = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Null(Object.FindObjectOfType<DPRepairItemMenu>());
                string text = StringTable.GetStringTable(StringTable.TableData.GT_DP_RECOVERY_LACK_ITEM);
                Assert.NotEmpty(text);
                Assert.Equal(text, lack.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(lack.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => lack == null && menu.gameObject.activeInHierarchy, 5f));

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                ItemServer.Alice.Dp = DPControler.DP_MAX;
                ItemServer.Leave();
            }
        }

        // with DP spent and the DP repair potion (5100, Consts DungeonPointRepairItem) held: the repair menu's item bar lists
        // the potion, chosen; repair: the server fills the DP and uses the potion up, told; the menu then shows DP 100
        [Fact]
        public void GuildMapMenuRepairsDpWithTheRepairPotion()
        {
            FieldWorld.Enter();
            ItemServer.Hold((5100, 1));
            ItemServer.Alice.Dp = 40;
            try
            {
                FieldNpc.Talk(124);
                FieldNpc.ReadToTheEnd();
                GuildDedicatedMapMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<GuildDedicatedMapMenu>()) != null
                    && menu.transform.Find("DPRepairButton").GetComponent<Collider>().enabled, 10f));
                string dp40 = string.Format(StringTable.GetStringTable((StringTable.TableData)3654), 40);
                Assert.Equal("DP 40", dp40);
                Assert.Equal(dp40, menu.transform.Find("DPLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("DPRepairButton").gameObject);

                DPRepairItemMenu repair = null;
                Assert.True(FieldWorld.Run(() => (repair = Object.FindObjectOfType<DPRepairItemMenu>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 5f));
                Player.Click(repair.transform.Find("EvoDungeonItemBar").gameObject);

                DPRepairItemSelectMenu select = null;
                EvolutionDungeonItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<DPRepairItemSelectMenu>()) != null
                    && (bars = select.GetComponentsInChildren<EvolutionDungeonItemBar>()).Length > 0, 5f));
                Assert.Single(bars);
                Assert.Equal(5100, bars[0].Item.itemNo);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(select.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => select == null && repair.gameObject.activeInHierarchy
                    && repair.transform.Find("OKButton").GetComponent<Collider>().enabled, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(repair.transform.Find("OKButton").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string text = StringTable.GetStringTable(StringTable.TableData.DP_ITEM_WINDOW_OK_MESSAGE);
                Assert.NotEmpty(text);
                Assert.Equal(text, done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(DPControler.DP_MAX, ItemServer.Alice.Dp);
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 5100);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(done.transform.Find("Button").gameObject);

                Assert.True(FieldWorld.Run(() => repair == null && menu.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 5f));
                Assert.Equal(string.Format(StringTable.GetStringTable((StringTable.TableData)3654), 100), menu.transform.Find("DPLabel").GetComponent<UILabel>().text);
                Assert.False(menu.transform.Find("DPRepairButton").GetComponent<Collider>().enabled);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                ItemServer.Alice.Dp = DPControler.DP_MAX;
                ItemServer.Leave();
            }
        }
    }
}

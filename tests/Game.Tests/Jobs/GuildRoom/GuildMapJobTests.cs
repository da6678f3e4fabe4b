using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildMapJobTests
    {
        // the dedicated-map NPC (shop 77) lists the maps of MainTowerTransport with its shop: the dungeon costs 10 DP, which a
        // character that spent its DP does not have (the code's notice); the town costs none, and yes sends the transport, which
        // changes the field
        [Fact]
        public void DedicatedMapMenuRefusesTheDungeonWithoutDPAndTransportsToTheTown()
        {
            FieldWorld.Enter();
            Items.ItemServer.Alice.Dp = 5;
            try
            {
                GuildWorld.Talk(124);
                GuildDedicatedMapMenuBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<GuildDedicatedMapMenuBar>()).Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the shop's maps were not listed");
                GuildDedicatedMapMenuBar town = bars.First(b => b.FieldNo == 1), dungeon = bars.First(b => b.FieldNo == 30001);
                Assert.Equal(GlobalResources.instance.fieldData.find(30001).field_jname, dungeon.DungeonName);
                Assert.Equal(10, dungeon.CostDP);

                Player.Click(dungeon.gameObject);
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "no notice of the DP");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_BODY_DP_LACK), notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(notice.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => town.gameObject.activeInHierarchy, 5f), "the menu did not come back");

                Player.Click(town.gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("GuildDedicatedMapCheckDialog/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLogin, 10f), "the field did not change");
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && PlayerController.inst != null && !NetManager.inst.isLoginWorking, 30f), "the field was not entered again");
                Assert.Equal(1, NetManager.inst.channelFieldNo);
            }
            finally
            {
                GuildWorld.Close("GuildDedicatedMapMenu", "GuildDedicatedMapCheckDialog", "OkWindow");
                Items.ItemServer.Alice.Dp = DPControler.DP_MAX;
                FieldWorld.Leave();
            }
        }
    }
}

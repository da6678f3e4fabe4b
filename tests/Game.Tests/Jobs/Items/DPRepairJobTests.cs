using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class DPRepairJobTests
    {
        // the guild map transporter (124): its menu's DP repair with no repair item held says so; close ends the talk
        [Fact]
        public void GuildMapMenuRepairsNoDpWithoutARepairItem()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3));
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
            finally { ItemServer.Leave(); }
        }
    }
}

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
            runner.clicks.Enqueue(new Runner.DebugPage { name = "EquipSetDebug" });
            runner.clicks.Enqueue(new Runner.GuiClick { text = "装備セット\n保存通信\n(1)" });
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
    }
}

using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class DebugMenuJobTests
    {
        // the host's --debug-page opens the developer's debug menu in the field; it lists its commands (not its own click
        // handler) and runs the one clicked: the game master's shout asks for the words, confirms and says them
        [Fact]
        public void DebugMenuListsItsCommandsAndRunsTheOneClicked()
        {
            FieldWorld.Enter();
            var runner = new Runner();
            runner.clicks.Enqueue(new Runner.DebugPage { name = "BankDebug" });
            SimpleDebugControl menu = null;
            try
            {
                Assert.True(runner.Run(() => (menu = Object.FindObjectOfType<SimpleDebugControl>()) != null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                string[] shown = Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).gameObject)
                    .Where(go => go.activeSelf && go.name != "Close").Select(go => go.GetComponentInChildren<UILabel>().text).ToArray();
                Assert.Equal(new[] { "summonghost", "force_crash", "ShoutAsGameMaster", "SayWvWFixed", "GetMobBookList" }, shown);

                Player.Click(menu.transform.Find("ShoutAsGameMaster").gameObject);
                TextInputControl input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<TextInputControl>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                input.GetComponentInChildren<UIInput>().text = "まもなくメンテナンスです";
                Player.Click(input.transform.Find("Enter").gameObject);
                UGUI.YesNoDialog really = null;
                Assert.True(FieldWorld.Run(() => (really = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 5f));
                Player.Click(really.transform.Find("_yesButton").gameObject);
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(l => l.message == "まもなくメンテナンスです"), 10f));
            }
            finally
            {
                if (menu != null) Object.Destroy(menu.gameObject);
                Object.Destroy(GameObject.Find("BankDebug"));
                FieldWorld.Leave();
            }
        }
    }
}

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
        // handler) and runs the one clicked: the game master's shout asks for the words, confirms and says them; summonghost
        // calls up a ghost near the player (Monsters.json ゴースト, no exp)
        [Fact]
        public void DebugMenuListsItsCommandsAndRunsTheOneClicked()
        {
            FieldWorld.Enter();
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "BankDebug" });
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

                // summonghost asks, and yes has the server call up a ghost near the player, who strikes it down (away from
                // the NPCs first: the attack key before an NPC talks to it instead)
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UGUI.YesNoDialog>() == null, 5f));
                Vector3 open = new Vector3(0f, 0f, -12f);
                Assert.True(FieldBattle.BattleJobTests.Walk(open, () => Vector3.Distance(PlayerController.inst.transform.position, open) < 1f, 10f));
                Player.Click(menu.transform.Find("summonghost").gameObject);
                Assert.True(FieldWorld.Run(() => (really = Object.FindObjectOfType<UGUI.YesNoDialog>()) != null, 5f));
                Player.Click(really.transform.Find("_yesButton").gameObject);
                FieldPlayerController ghost = FieldBattle.BattleJobTests.CameUp("ゴースト");
                Assert.InRange(Vector3.Distance(ghost.transform.position, PlayerController.inst.transform.position), 0f, 8f);
                FieldBattle.BattleJobTests.Defeat("ゴースト");
            }
            finally
            {
                if (menu != null) Object.Destroy(menu.gameObject);
                Object.Destroy(GameObject.Find("BankDebug"));
                FieldWorld.Leave();
            }
        }

        // the debug menu's GetMobBookList reads the character's mob book from the server (MOBBOOKLIST_GET): the slime the
        // server's character holds with its jelly is what the game receives
        [Fact]
        public void DebugMenuGetsTheCharactersMobBook()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Game.Tests.Jobs.Items.ItemServer.Alice;
            lock (alice.MobBook) alice.MobBook[101] = 4001;
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "BankDebug" });
            SimpleDebugControl menu = null;
            MobBookListGetResponse received = null;
            PacketRecieveHandler listen = (type, packet) => received = packet as MobBookListGetResponse ?? received;
            NetManager.inst.packetRecieveEvent += listen;
            try
            {
                Assert.True(runner.Run(() => (menu = Object.FindObjectOfType<SimpleDebugControl>()) != null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("GetMobBookList").gameObject);
                Assert.True(FieldWorld.Run(() => received != null, 5f));
                Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, received.result);
                MobBookListGetResponse.MobInfo mob = Assert.Single(received.data.mobInfoS);
                Assert.Equal((101, 4001), (mob.mob_no, mob.item_no));
            }
            finally
            {
                NetManager.inst.packetRecieveEvent -= listen;
                lock (alice.MobBook) alice.MobBook.Clear();
                if (menu != null) Object.Destroy(menu.gameObject);
                Object.Destroy(GameObject.Find("BankDebug"));
                FieldWorld.Leave();
            }
        }
    }
}

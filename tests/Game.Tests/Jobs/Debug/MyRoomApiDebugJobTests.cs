using Game.Tests.Support;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class MyRoomApiDebugJobTests
    {
        // the host's --debug-page makes the page in the field; it draws no buttons, so its OpenMyRoom is run as the debug
        // menu runs a command (a coroutine of the page): Alice lives in the first room, so it opens the next of MyRoomType
        [Fact]
        public void MyRoomApiDebugOpensTheNextRoomForACharacterLivingInTheFirst()
        {
            FieldWorld.Enter();
            Character alice = Items.ItemServer.Alice;
            int money = alice.Money, housing = alice.HousingLevel;
            // a new character has neither the housing level nor the money of the second room (level 10, 100,000 G)
            alice.HousingLevel = 10;
            alice.Money = 100000;
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "MyRoomApiDebug" });
            try
            {
                MyRoomApiDebug page = null;
                Assert.True(runner.Run(() => (page = Object.FindObjectOfType<MyRoomApiDebug>()) != null, 10f));
                page.StartCoroutine(page.OpenMyRoom());
                Assert.True(FieldWorld.Run(() => alice.MyRoomsBought.Contains(2), 10f));
                Assert.Equal(0, alice.Money);
            }
            finally
            {
                Object.Destroy(GameObject.Find("MyRoomApiDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                alice.MyRoomsBought.Remove(2);
                alice.Money = money;
                alice.HousingLevel = housing;
                FieldWorld.Leave();
            }
        }
    }
}

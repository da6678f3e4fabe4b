using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    // The WvW world as a player reaches it: the WvW NPC's preparation copies the character there and logs in on that world
    // (a server group of its own, on a port of its own of the server stand-in), where the copy enters the WvW field.
    public static class WvWWorld
    {
        public static bool InWvWWorld()
        {
            return GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && NetManager.inst.isLogin
                && !NetManager.inst.isLoginWorking && PlayerController.inst != null && NetManager.inst.channelFieldNo == 30;
        }

        // a character with no copy talks to the WvW NPC and goes through the preparation's steps (items, force, crystals,
        // confirmation) with OK, to the copy and the login on the WvW world
        public static void Enter()
        {
            ItemServer.Alice.WvWCopy = null;
            ItemServer.Alice.WvWForce = 0;
            WvW.PrepareWindow2 window = null;
            NpcTalk.To(133);
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvW.PrepareWindow2>()) != null, 10f));
            PressThrough(window, 5);
            Assert.True(FieldWorld.Run(InWvWWorld, 30f), "not on the WvW world's field");
        }

        // presses the preparation's OK so many times, a step each
        public static void PressThrough(WvW.PrepareWindow2 window, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(window.transform.Find("OKButton").gameObject);
            }
        }

        // back to the home world's field as the WvW NPC's Yes there does (ChangeWvsWToOriginalServerStart)
        public static void Leave()
        {
            if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo)) return;
            CommonApiBase.AllDeleteUIObject();
            NetManager.inst.ChangeWvsWToOriginalServerStart();
            Assert.True(FieldWorld.Run(() => !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && NetManager.inst.isLogin
                && !NetManager.inst.isLoginWorking && PlayerController.inst != null && NetManager.inst.channelFieldNo == 1, 30f), "not back on the home world");
            Assert.True(FieldWorld.Run(() => UIManager.mainMenuActive && GameSystem.inst.nowWindowManager == null, 10f));
        }
    }
}

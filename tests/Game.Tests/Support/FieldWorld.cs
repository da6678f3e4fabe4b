using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// the tests share the engine's frame loop and the game's statics: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests.Support
{
    // The world the jobs run in, as the host starts it against the server stand-in in this process: a new account signs in
    // through the SDK's random entry, creates the character "Alice" and logs in to field 1. Booted once and shared by the
    // tests of collection "Field" (again when a test of another collection reset the engine in between).
    public static class FieldWorld
    {
        static HostSettings settings;
        static string dataDir;

        public static GameServer.Server Server { get; private set; }

        // enters the field (once) and waits until the main menu takes a choice
        public static void Enter()
        {
            if (InField()) return;
            Player.Reset();
            GlobalResources.instance.serverMappingInfoList.Clear();
            if (Server == null)
            {
                dataDir = Path.Combine(Path.GetTempPath(), "avabel-field-test-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
                settings = new HostSettings { gamePort = 0, httpPort = 0 };
                Server = Boot.StartServer(settings);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Server.Stop();
            }
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Boot.Start(settings);
            Runner runner = new Runner { signInRandom = true, characterName = "Alice" };
            runner.clicks.Enqueue("CompleteButton");
            runner.clicks.Enqueue("OKButton");
            runner.clicks.Enqueue("YesButton");
            Assert.True(runner.Run(InField, 120f), "the start did not reach the field");
            Assert.True(Run(() => !NetManager.inst.isLoginWorking && UIManager.mainMenuActive && GameSystem.inst.nowWindowManager == null, 30f), "the main menu did not open");
        }

        static bool InField()
        {
            return NetManager.inst != null && NetManager.inst.isLogin && PlayerController.inst != null;
        }

        // runs frames, kept to the clock as on a device, until cond() holds (false when it did not within maxSeconds of game time)
        public static bool Run(Func<bool> cond, float maxSeconds)
        {
            return new Runner().Run(cond, maxSeconds);
        }

        // the window a job opened from the main menu, once it is there; closed by Leave
        public static GameObject Open(MainMenuExec.UIManagerKind kind)
        {
            MainMenuExec.CreateUIManager(kind);
            Run(() => GameSystem.inst.nowWindowManager != null, 10f);
            return GameSystem.inst.nowWindowManager;
        }

        // closes what a test left open, so that the next test finds the main menu free
        public static void Leave()
        {
            if (GameSystem.inst != null && GameSystem.inst.nowWindowManager != null)
            {
                UnityEngine.Object.Destroy(GameSystem.inst.nowWindowManager);
                GameSystem.inst.nowWindowManager = null;
            }
            Player.RunFrames(2);
        }
    }

    [CollectionDefinition("Field")]
    public class FieldCollection
    {
    }
}

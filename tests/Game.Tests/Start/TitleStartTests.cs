using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // The start as the host runs it, against the server stand-in in this process: SceneStart, the logo and the boot
    // (settings, sign-in through the SDK's random entry, dat, language, asset bundles), then the new account's character
    // creation, whose back button (and its yes) leads to the title. The title window has opened its labels and buttons.
    [Collection("Engine")]
    public class TitleStartTests
    {
        [Fact]
        public void BootOfANewAccountLeadsThroughCharacterCreationBackToTheTitleReadyToStart()
        {
            Player.Reset();
            // as in a new process: no server mappings read yet (the dat's list adds to what is there)
            GlobalResources.instance.serverMappingInfoList.Clear();
            string data = Path.Combine(Path.GetTempPath(), "avabel-start-test-" + Guid.NewGuid().ToString("N"));
            string oldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            HostSettings settings = new HostSettings { gamePort = 0, httpPort = 0 };
            GameServer.Server server = Boot.StartServer(settings);
            try
            {
                Boot.Start(settings);
                Runner runner = new Runner { signInRandom = true };
                runner.clicks.Enqueue("BackButton");
                runner.clicks.Enqueue("YesButton");

                Assert.True(runner.Run(() => TitleWindowExec.m_instance != null && StartButtonHittable(), 150f));

                Transform window = TitleWindowExec.m_instance.transform;
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneTitle>());
                Assert.Equal("1.0.0", window.Find("AppVersionLabel").GetComponent<UILabel>().text);
                Assert.Equal("Sample Studio", window.Find("CopyrightLabel").GetComponent<UILabel>().text);
                Assert.True(window.Find("m_touchLabel").GetComponent<UILabel>().enabled);
                Assert.Equal(0, CommonApi.GetInitGameSystemTask().charaCount);
            }
            finally
            {
                Player.Reset();
                server.Stop();
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldData);
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        static bool StartButtonHittable()
        {
            GameObject start = GameObject.Find("GameStartButton");
            return start != null && start.GetComponent<BoxCollider>().enabled;
        }
    }
}

using System;
using System.IO;
using Game.Tests.Support;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Start
{
    // sdk_account / auth_login: on the SDK's sign-in panel a user registers a phone account (the login panel's register
    // button, the verification code the account service sends, then number, code and password) and is signed in; a second
    // boot of the game signs in to the same account with that number (kept by the SDK) and the password. The account
    // service's https goes through the host's proxy to the server stand-in, which writes the code to its log (no SMS).
    [Collection("Engine")]
    public class SdkAccountStartTests
    {
        [Fact]
        public void AnAccountRegisteredOnTheFirstBootSignsInWithItsPasswordOnTheSecond()
        {
            string data = Path.Combine(Path.GetTempPath(), "avabel-sdk-test-" + Guid.NewGuid().ToString("N"));
            string oldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            HostSettings settings = new HostSettings { gamePort = 0, httpPort = 0 };
            GameServer.Server server = Boot.StartServer(settings);
            string code = null;
            server.Settings.Log = text =>
            {
                Console.WriteLine(text);
                if (text.StartsWith("[signin] verification code for 13800000001: ")) code = text.Substring(text.LastIndexOf(' ') + 1);
            };
            try
            {
                // boot 1: register, signed in to the new account's character creation (its fade done: a boot left in a fade
                // leaves the next boot's fade running)
                Booting(settings);
                Runner register = new Runner();
                register.clicks.Enqueue("norvelinEntry");
                register.clicks.Enqueue("login/registButton");
                register.clicks.Enqueue(new Runner.Typing { name = "regist/mobilePhone", text = "13800000001" });
                register.clicks.Enqueue("regist/verification");
                Assert.True(register.Run(() => code != null, 30f), "no verification code sent");
                register.clicks.Enqueue(new Runner.Typing { name = "regist/code", text = code });
                register.clicks.Enqueue(new Runner.Typing { name = "regist/passwd", text = "secret1" });
                register.clicks.Enqueue("regist/regist");
                Assert.True(register.Run(() => UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>() != null && UGUI.FadeView.instance.isIdle, 150f), "not signed in after the register");
                string account = AccountInfo.default_garnorex_id;
                Assert.NotEmpty(account);

                // boot 2 (as a new process: nobody signed in yet): the login panel holds the number, the user types the password
                AccountInfo.default_garnorex_id = string.Empty;
                Booting(settings);
                Runner login = new Runner();
                login.clicks.Enqueue("norvelinEntry");
                Assert.True(login.Run(() => login.clicks.Count == 0, 30f), "no sign-in panel");
                Assert.Equal("13800000001", GameObject.Find("login/mobilePhone").GetComponent<InputField>().text);
                login.clicks.Enqueue(new Runner.Typing { name = "login/passwd", text = "secret1" });
                login.clicks.Enqueue("login/logon");
                Assert.True(login.Run(() => UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>() != null && UGUI.FadeView.instance.isIdle, 150f), "not signed in with the password");
                Assert.Equal(account, AccountInfo.default_garnorex_id);
            }
            finally
            {
                Player.Reset();
                server.Stop();
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldData);
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        static void Booting(HostSettings settings)
        {
            Player.Reset();
            FieldWorld.ForgetDestroyed();
            GlobalResources.instance.serverMappingInfoList.Clear();
            Boot.Start(settings);
        }
    }
}

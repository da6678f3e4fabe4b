using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWObjectsJobTests
    {
        // on the WvW field the server shows its console (WvWObjects row 1) as the console NPC; talked to, it lists the
        // object's menus (WvWControlObjectMenu); the charge takes the console's crystals (100) into the character's, once; the
        // build-weapon console builds its weapon for those crystals, and the builder is aboard
        [Fact]
        public void ConsoleChargeGivesTheConsolesCrystalsAndTheBuildConsoleBuildsAWeaponToBoard()
        {
            FieldWorld.Enter();
            WvWConsole.MainWindow2 window = null;
            WvWBuildWeapon.WvWBuildWeaponMenu build = null;
            try
            {
                WvWWorld.Enter();
                int crystals = ItemServer.Alice.WvWCopy.Money;
                FieldNpc.Talk(132);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWConsole.MainWindow2>()) != null
                    && Label(window, "BarNameLabel") == "クリスタル充填", 10f));
                Assert.Equal(crystals + "C", Label(window, "HaveCristalNumLabel"));
                Player.Click(window.transform.Find("OKButton").gameObject);
                string told = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_03), "クリスタル充填", "100C");
                UGUI.OkDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<UGUI.OkDialog>()) != null
                    && dialog.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(t => t.text == told), 10f));
                Assert.Equal(crystals + 100, ItemServer.Alice.WvWCopy.Money);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(dialog.transform.Find("_button").gameObject);
                // the menu is read again: the crystals held now, the charge closed until its interval has passed
                BoxCollider ok = window.transform.Find("OKButton").GetComponent<BoxCollider>();
                Assert.True(FieldWorld.Run(() => Label(window, "HaveCristalNumLabel") == (crystals + 100) + "C" && !ok.enabled, 10f));
                Player.Click(window.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));

                // the build-weapon console (WvWObjects row 2) lists its weapon (WvWControlObjectMenu, 50 crystals) against the
                // crystals held; the build, confirmed, takes the crystals, the weapon stands at the console and the builder is aboard
                FieldNpc.Talk(166);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (build = Object.FindObjectOfType<WvWBuildWeapon.WvWBuildWeaponMenu>()) != null
                    && Label(build, "DetailRoot/NameLabel") == "攻城兵器", 10f));
                Assert.Equal((crystals + 100) + "/50C", Label(build, "DetailRoot/CostLabel"));
                Player.Click(build.transform.Find("BuildButton").gameObject);
                YesNoWindowWithButton confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoWindowWithButton>()) != null, 5f));
                Player.Click(confirm.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.boardingWeapon != null, 15f), "not aboard the built weapon");
                Assert.Equal(5, PlayerController.inst.boardingWeapon.WvWObjectInfo.id);
                AssertTimeLeftShows();
                Assert.Equal(crystals + 50, ItemServer.Alice.WvWCopy.Money);

                // off the weapon, facing where it pointed, the talk key in front of the console opens it again
                GetOff();
                FieldNpc.Talk(132);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWConsole.MainWindow2>()) != null, 10f), "the console did not open after the weapon");
                Player.RunFrames(2);
                Player.Click(window.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
                FaceNorth();
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                if (build != null) Object.Destroy(build.gameObject);
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        // the console's object (WvWObjects row 1, 1000 HP), 300 HP of which the other forces' blows took (set on the server
        // stand-in): its heal menu mends an HP a crystal (3 chosen), confirmed; its defence menu stocks the 3 crystals it needs and
        // adds its 10; its transport lists the lobby of the character's own force and takes the copy there (WvWTransport: free,
        // as the HUD's return there)
        [Fact]
        public void ConsoleHealsAddsDefenceAndTransportsToTheForcesLobby()
        {
            FieldWorld.Enter();
            var consoles = FieldWorld.Server.WvWConsoles;
            try
            {
                WvWWorld.Enter();
                lock (consoles) consoles[1] = new GameServer.WvWConsole { MaxHp = 1000, Hp = 700 };
                ItemServer.Alice.WvWCopy.Money = 100;
                WvWConsole.MainWindow2 window = OpenConsole();
                Use(window, "拠点修復", 3);
                Assert.Equal(new[] { "拠点修復", "3C" }, new[] { "TitleLabel", "CristalNumLabel" }.Select(n => Label(Object.FindObjectOfType<WvWObjectConsoleConfirmWindow>(), n)).ToArray());
                Confirm(window, "拠点修復");
                Assert.Equal(703, consoles[1].Hp);

                Use(window, "防御強化", 3);
                Confirm(window, "防御強化");
                Assert.Equal(new[] { 10, 10, 1 }, new[] { consoles[1].AddDef, consoles[1].AddMdef, consoles[1].DefLevel });
                Assert.Equal(94, ItemServer.Alice.WvWCopy.Money);

                Use(window, "転送", 1);
                WvWObjectConsoleTransportWindow transport = null;
                Assert.True(FieldWorld.Run(() => (transport = Object.FindObjectOfType<WvWObjectConsoleTransportWindow>()) != null
                    && transport.GetComponentsInChildren<WvWObjectConsoleTransportBar>().Length > 0, 10f), "no transport's list");
                Assert.Equal(new[] { "赤軍の陣地" }, transport.GetComponentsInChildren<WvWObjectConsoleTransportBar>().Select(b => b.NameLabel.text).ToArray());
                Player.Click(transport.transform.Find("UseButton").gameObject);
                YesNoWindowWithFrame ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithFrame>()) != null, 5f), "no transport's question");
                Player.RunFrames(2);
                Player.Click(ask.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && NetManager.inst.isLogin
                    && !NetManager.inst.isLoginWorking && PlayerController.inst != null && NetManager.inst.channelFieldNo == 32, 30f), "not in the lobby");
                Assert.Equal(94, ItemServer.Alice.WvWCopy.Money);
            }
            finally
            {
                lock (consoles) consoles.Clear();
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        // the talk key in front of the console (NPC 132): its window, its menus listed
        static WvWConsole.MainWindow2 OpenConsole()
        {
            WvWConsole.MainWindow2 window = null;
            FieldNpc.Talk(132);
            FieldNpc.ReadToTheEnd();
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWConsole.MainWindow2>()) != null
                && window.GetComponentsInChildren<WvWObjectConsoleBar>().Length == 5, 10f), "the console did not open");
            return window;
        }

        // the console's menu of that name chosen, so many crystals counted up, its button
        static void Use(WvWConsole.MainWindow2 window, string menu, int crystals)
        {
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(window.GetComponentsInChildren<WvWObjectConsoleBar>().First(b => b.NameLabel.text == menu).gameObject);
            Assert.True(FieldWorld.Run(() => Label(window, "BarNameLabel") == menu, 5f));
            for (int i = 1; i < crystals; i++) Player.Click(window.transform.Find("CountInput/UpButton").gameObject);
            Player.Click(window.transform.Find("OKButton").gameObject);
            if (menu == "転送") return;
            Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<WvWObjectConsoleConfirmWindow>() != null, 5f), "no confirmation");
        }

        // the confirmation's yes: the console tells the menu done, and its OK gives the menu, read again
        static void Confirm(WvWConsole.MainWindow2 window, string menu)
        {
            Player.RunFrames(2);
            Player.Click(Object.FindObjectOfType<WvWObjectConsoleConfirmWindow>().transform.Find("YesButton").gameObject);
            string told = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_OBJECTCONSOLEWINDOW_MSG_04), menu);
            UGUI.OkDialog dialog = null;
            Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<UGUI.OkDialog>()) != null
                && dialog.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(t => t.text == told), 10f), "not told " + told);
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(dialog.transform.Find("_button").gameObject);
            Assert.True(FieldWorld.Run(() => dialog == null && Label(window, "BarNameLabel") == "クリスタル充填", 10f));
        }

        // the installed weapon's seat (WvWObjects row 3, shown by the server as NPC 167) asks whether to board its weapon (row
        // 4), which the server placed with the field's monsters; yes boards it
        [Fact]
        public void InstalledWeaponSeatBoardsItsWeapon()
        {
            FieldWorld.Enter();
            try
            {
                WvWWorld.Enter();
                FieldNpc.Talk(167);
                FieldNpc.ReadToTheEnd();
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the seat asked nothing");
                // the weapon comes into sight beside the seat (the server tells where it stands, the client asks what it is)
                Assert.True(FieldWorld.Run(() => SceneManager.mobManager.Any(m => m is InstallationWeapon.InstallationWeaponController
                    && m.WvWObjectInfo.id == 4), 10f), "no weapon stands beside the seat");
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.boardingWeapon != null, 10f), "not aboard the installed weapon");
                Assert.Equal(4, PlayerController.inst.boardingWeapon.WvWObjectInfo.id);
                AssertTimeLeftShows();
                // off the weapon, facing where it pointed, the talk key in front of the seat asks again
                GetOff();
                FieldNpc.Talk(167);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the seat asked nothing after the weapon");
                Player.Click(ask.transform.Find("No").gameObject);
                Assert.True(FieldWorld.Run(() => ask == null && UIManager.MainUIVisible, 5f));
                FaceNorth();
            }
            finally
            {
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        // aboard, the HUD shows the weapon's time left (the server's 5 minutes, counting down) in place of the main menu
        static void AssertTimeLeftShows()
        {
            UGUI.DungeonController.CountPanel count = Object.FindObjectOfType<UGUI.DungeonController.CountPanel>();
            Assert.NotNull(count);
            Assert.Matches("^0[45]:[0-5][0-9]$", count.countLabel.text);
            Assert.False(UIManager.mainMenuActive);
        }

        // the back key leaves the weapon; the player faces where the weapon pointed, the camera behind it. Boarding hid the
        // main menu and turned the HUD to its chat page, which, when the menu page was open (as a job of the menu leaves it),
        // selects that page's menu button (MainMenuCategory.ChangeToChat); shown again, the selected button takes the talk key
        // (no talk while a uGUI object is selected): a tap on the field lets it go, as FieldWorld.Leave does between tests
        static void GetOff()
        {
            Input.SetKey(KeyCode.Escape, true);
            Player.RunFrames(1);
            Input.SetKey(KeyCode.Escape, false);
            Assert.True(FieldWorld.Run(() => PlayerController.inst.boardingWeapon == null && UIManager.mainMenuActive, 10f), "still aboard");
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

        static void FaceNorth()
        {
            // the camera, turned with the weapon, back behind the player facing north (a double tap on the field resets it), as
            // the field's tests find it
            PlayerController.inst.transform.rotation = Quaternion.identity;
            TouchButtonManager.SetNow(TouchButtonManager.ButtonType.CameraReset);
            Assert.True(FieldWorld.Run(() => Camera.main.transform.forward.z > 0.9f, 5f), "the camera did not turn back");
        }

        static string Label(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }
    }
}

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

        // the back key leaves the weapon; the player faces where the weapon pointed, the camera behind it
        static void GetOff()
        {
            Input.SetKey(KeyCode.Escape, true);
            Player.RunFrames(1);
            Input.SetKey(KeyCode.Escape, false);
            Assert.True(FieldWorld.Run(() => PlayerController.inst.boardingWeapon == null && UIManager.mainMenuActive, 10f), "still aboard");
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

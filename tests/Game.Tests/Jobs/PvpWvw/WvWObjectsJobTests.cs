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
        // object's menus (WvWControlObjectMenu); the charge takes the console's crystals (100) into the character's, once
        [Fact]
        public void ConsoleChargeGivesTheConsolesCrystalsAndTheBuildConsoleListsItsWeapon()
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
                // crystals held; the build, confirmed, is refused by the server, which calls up no weapon
                FieldNpc.Talk(166);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (build = Object.FindObjectOfType<WvWBuildWeapon.WvWBuildWeaponMenu>()) != null
                    && Label(build, "DetailRoot/NameLabel") == "攻城兵器", 10f));
                Assert.Equal((crystals + 100) + "/50C", Label(build, "DetailRoot/CostLabel"));
                Player.Click(build.transform.Find("BuildButton").gameObject);
                YesNoWindowWithButton confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoWindowWithButton>()) != null, 5f));
                Player.Click(confirm.transform.Find("YesButton").gameObject);
                OkWindowExec refused = null;
                string cannot = StringTable.GetStringTable(StringTable.TableData.STRING_5644);
                Assert.False(string.IsNullOrEmpty(cannot));
                Assert.True(FieldWorld.Run(() => (refused = Object.FindObjectOfType<OkWindowExec>()) != null
                    && Label(refused, "MessageLabel") == cannot, 10f));
                Player.Click(refused.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => build == null && UIManager.MainUIVisible, 5f));
                Assert.Equal(crystals + 100, ItemServer.Alice.WvWCopy.Money);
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
        // 4); yes asks the server, which has no weapon standing there (it places no monster): the code's refusal tells so
        [Fact]
        public void InstalledWeaponSeatAsksToBoardAndTellsThatNoWeaponStandsThere()
        {
            FieldWorld.Enter();
            try
            {
                WvWWorld.Enter();
                FieldNpc.Talk(167);
                FieldNpc.ReadToTheEnd();
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the seat asked nothing");
                Player.Click(ask.transform.Find("Yes").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.Common206), Label(told, "MessageLabel"));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        static string Label(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }
    }
}

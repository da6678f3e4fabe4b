using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CaseJobTests
    {
        // a new character (level 1) is below the release level of both cases (20 without a Consts row): the main menu's
        // case button is switched off (MainMenuExec.GetEnable) and a tap on it opens nothing
        [Fact]
        public void CaseMenuIsOffBelowTheReleaseLevelOfBothCases()
        {
            FieldWorld.Enter();
            try
            {
                Assert.Null(FieldWorld.Open(MainMenuExec.UIManagerKind.CASE_SELECT));
                Player.RunFrames(5);
                Assert.Null(Object.FindObjectOfType<CaseSelectMenu>());
            }
            finally { FieldWorld.Leave(); }
        }

        // the case menu from the main menu's launcher: its button is off below both release levels (above); a player
        // reaches it when only one of the two levels (Consts rows) is reached, and the other case is refused
        static GameObject Launch()
        {
            MainMenuExec.CreateUIManager(MainMenuExec.UIManagerKind.CASE_SELECT);
            FieldWorld.Run(() => GameSystem.inst.nowWindowManager != null, 10f);
            return GameSystem.inst.nowWindowManager;
        }

        [Fact]
        public void CrystalCaseFromTheMenuIsRefusedBelowTheReleaseLevelAndClosesTheCaseMenu()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1));
            try
            {
                GameObject select = Launch();
                Assert.NotNull(select.GetComponent<CaseSelectMenu>());
                Player.Click(select.transform.Find("CrystaCaseButton").gameObject);

                // a new character (level 1) is below the crystal case's release level (20 without a Consts row)
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(Object.FindObjectOfType<CrystalCaseManager>());
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CrystalCaseManager>() == null && select == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the element case from the menu (no NPC: the code reads no NPC's name then) is refused below its release level too
        [Fact]
        public void ElementCaseFromTheMenuIsRefusedBelowTheReleaseLevel()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2001, 1));
            try
            {
                GameObject select = Launch();
                Player.Click(select.transform.Find("ElementCaseButton").gameObject);
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(Object.FindObjectOfType<ElementCaseManager>());
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ElementCaseManager>() == null && select == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}

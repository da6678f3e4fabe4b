using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CaseJobTests
    {
        [Fact]
        public void CrystalCaseFromTheMenuIsRefusedBelowTheReleaseLevelAndClosesTheCaseMenu()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1));
            try
            {
                GameObject select = FieldWorld.Open(MainMenuExec.UIManagerKind.CASE_SELECT);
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
                GameObject select = FieldWorld.Open(MainMenuExec.UIManagerKind.CASE_SELECT);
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

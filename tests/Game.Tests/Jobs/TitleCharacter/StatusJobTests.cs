using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // STATUS of the main menu: the status window shows the character's status the server reports (CHRSTAT) with its
    // points to place; the status-up window places two on STR and one on VIT, OK shows the status as it would be
    // (STATUS_CALC_KBN), and the main window's apply button places them (STATUSAPPLY): the window then shows the raised STR,
    // the attack it gives (a point each, no weapon worn), the HP the VIT point gives (10) and the points left. 戦闘力, the sum
    // of the battle values, shows on the window (shown to others, the board's place) and the HUD, and rises with the points by
    // what they add (ATK 2+2, DEF 1); closing the window tells it (INSPECTION_NOTIFY): its notice shows it before and now.
    [Collection("Field")]
    public class StatusJobTests
    {
        [Fact]
        public void PointsPlacedOnStrAndVitRaiseTheAttackAndTheHpAfterThePreviewAndTheApply()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            ItemServer.Hold();
            (short str, short vit, int points, int hp, int maxHp) before = (alice.Str, alice.Vit, alice.StatusPoints, alice.Hp, alice.MaxHp);
            alice.Inspection = 0;                      // her 戦闘力 kept anew at the next report (CHRSTAT) of her status as it is now
            int str = alice.Str, points = alice.StatusPoints;
            Assert.True(points >= 3, "a new character has status points to place");
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                StatusMainWindow main = null;
                Assert.True(FieldWorld.Run(() => (main = Object.FindObjectOfType<StatusMainWindow>()) != null && Label(main, "m_StatUpLabel") == points.ToString(), 10f));
                Assert.Equal("Alice", Label(main, "m_TitleLabel"));
                Assert.Equal(str.ToString(), Label(main, "m_STRLabel"));
                UnityEngine.UI.Text hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar/_inspectionIndexText").GetComponent<UnityEngine.UI.Text>();
                int power = int.Parse(hud.text);
                Assert.True(power > 0, "戦闘力 0");
                Assert.Equal(power + "（公開中）", Label(main, "m_InspectionInputLabel"));
                Assert.Matches("^[0-9]+位$", Label(main, "m_InspectionRankLabel"));

                GameObject upButton = main.transform.Find("StatusPoint/StatusUpButton").gameObject;
                Assert.True(upButton.GetComponent<BoxCollider>().enabled);
                Player.Click(upButton);
                StatusUpWindow up = null;
                Assert.True(FieldWorld.Run(() => (up = Object.FindObjectOfType<StatusUpWindow>()) != null && up.gameObject.activeInHierarchy && !main.gameObject.activeSelf, 5f));
                Player.RunFrames(1);
                GameObject plus = up.transform.Find("STRBar/StatusPlusButton").gameObject;
                Assert.True(plus.activeInHierarchy);
                Player.Click(plus);
                Player.RunFrames(1);
                Player.Click(plus);
                Player.RunFrames(1);
                Player.Click(up.transform.Find("VITBar/StatusPlusButton").gameObject);
                Assert.Equal(points - 3, up.currentStatusPt);
                Assert.Equal((points - 3).ToString(), up.transform.Find("StatusPt/StatusValueInputLabel").GetComponent<UILabel>().text);

                // OK: the main window previews the status the server computes with them
                Player.Click(up.transform.Find("OKButton").gameObject);
                string raised = "[4CCCFF]" + (str + 2) + "[FFFFFF]";
                Assert.True(FieldWorld.Run(() => main.gameObject.activeSelf && Label(main, "m_STRLabel") == raised, 5f), "no preview");
                Assert.Equal(raised + "~" + raised, Label(main, "m_ATKLabel"));
                Assert.Equal(str, alice.Str);

                // apply: the server places them and the window shows the character's status again
                Player.Click(main.transform.Find("StatusButton").gameObject);
                Assert.True(FieldWorld.Run(() => Label(main, "m_STRLabel") == (str + 2).ToString() && Label(main, "m_StatUpLabel") == (points - 3).ToString(), 5f), "not applied");
                Assert.Equal((str + 2) + "~" + (str + 2), Label(main, "m_ATKLabel"));
                Assert.Equal((before.hp + 10) + "/" + (before.maxHp + 10), Label(main, "m_HPLabel"));
                Assert.Equal((str + 2, before.vit + 1, points - 3, before.maxHp + 10), (alice.Str, alice.Vit, alice.StatusPoints, alice.MaxHp));
                Assert.Equal((power + 5) + "（公開中）", Label(main, "m_InspectionInputLabel"));
                Assert.Equal((power + 5).ToString(), hud.text);

                Player.Click(main.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => StatusWindowManager.Inst == null && main == null && UIManager.MainUIVisible, 5f));
                string[] told = { "戦闘力", power.ToString(), "→", (power + 5).ToString() };
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<InspectionMessage>().Any(m => m.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)
                    .SequenceEqual(told)), 15f), "no notice of the 戦闘力 before and now");
            }
            finally
            {
                if (StatusWindowManager.Inst != null) StatusWindowManager.Inst.CloseAll();
                (alice.Str, alice.Vit, alice.StatusPoints, alice.Hp, alice.MaxHp) = before;
                alice.Inspection = 0;
                FieldWorld.Leave();
            }
        }

        // STATUS_EFFECT of the main menu: the window asks the party bonus and the effect items running (none for Alice), lists
        // their total first and chooses it (its frame lit); its close button gives the HUD back
        [Fact]
        public void StatusEffectsWindowChoosesTheTotalOfTheEffectsAndClosesBackToTheHud()
        {
            FieldWorld.Enter();
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS_EFFECT);
                MyPageStatusEffectBar total = null;
                Assert.True(FieldWorld.Run(() => (total = window.GetComponentsInChildren<MyPageStatusEffectBar>().FirstOrDefault(b => b.isTotal)) != null
                    && total.GetComponent<UISlicedSprite>().spriteName == "windowFrameWhite", 10f), "the effects were not listed");
                Assert.Single(window.GetComponentsInChildren<MyPageStatusEffectBar>());
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MYPAGE_STATUS_EFFECT), Label(window.transform, "StatusEffectTitleLabel"));
                Assert.False(UIManager.MainUIVisible);
                Player.Click(window.transform.Find("ButtonClose").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally { FieldWorld.Leave(); }
        }

        static string Label(Component window, string name)
        {
            return window.transform.Find(name).GetComponent<UILabel>().text;
        }
    }
}

using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ShortcutJobTests
    {
        // a new character's palette holds the default attack, jump and step (DefaultShortcut) on buttons 4-6 of its
        // first page; the page key (E) turns to the next, empty page and, past the last page, back to the first; so does a
        // tap on the HUD's page button, whose label reads the page shown
        [Fact]
        public void PaletteHoldsTheDefaultSkillsAndThePageKeyTurnsItsPages()
        {
            FieldWorld.Enter();
            ShortCutManager palette = ShortCutManager.m_inst;
            UGUI.SkillTouchButtonController[] buttons = palette.shortcutControllers;
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            Assert.Equal(new[] { ShortcutKind.Non, ShortcutKind.Non, ShortcutKind.Non, ShortcutKind.Attack, ShortcutKind.Jump, ShortcutKind.Step },
                System.Array.ConvertAll(buttons, b => b.kind));
            Assert.Equal(1, buttons[3].skillItemElement.skill_item_no);

            int pages = SceneManager.inst.controlConfig.skillShortcutPage;
            for (int page = 1; page <= pages; page++)
            {
                PressPageKey();
                Assert.True(FieldWorld.Run(() => palette.ShortCutIndex == page % pages, 3f), "the page did not turn to " + page);
                ShortcutKind expected = page % pages == 0 ? ShortcutKind.Attack : ShortcutKind.Non;
                Assert.True(FieldWorld.Run(() => buttons[3].kind == expected, 3f), "page " + page + " shows " + buttons[3].kind);
            }

            GameObject pageButton = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("ControlPad/SkillRoot/PageChangeButton").gameObject;
            for (int page = 1; page <= pages; page++)
            {
                FieldWorld.Tap(pageButton);
                Assert.True(FieldWorld.Run(() => palette.ShortCutIndex == page % pages, 3f), "the tap did not turn the page to " + page);
                Assert.Equal((page % pages + 1).ToString(), pageButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            }
        }

        static void PressPageKey()
        {
            Input.SetKey(KeyCode.E, true);
            FieldWorld.Run(() => false, 0.1f);
            Input.SetKey(KeyCode.E, false);
            FieldWorld.Run(() => false, 0.1f);
        }
    }
}

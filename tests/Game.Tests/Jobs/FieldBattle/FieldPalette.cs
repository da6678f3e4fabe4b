using Game.Tests.Support;
using UnityEngine;

namespace Game.Tests.Jobs.FieldBattle
{
    // the skill palette of the HUD, filled as the login fills it
    static class FieldPalette
    {
        // the palette fills once the bag is listed (INVENTRYLIST_BY_PAGE, answered by the server stand-in); a step of the
        // player's lets the login's waits run on
        public static bool Fill()
        {
            UGUI.SkillTouchButtonController[] buttons = ShortCutManager.m_inst.shortcutControllers;
            if (buttons[3].kind == ShortcutKind.Attack) return true;
            try
            {
                Input.SetAxis("Vertical", 1f);
                return FieldWorld.Run(() => buttons[3].kind == ShortcutKind.Attack, 5f);
            }
            finally
            {
                Input.SetAxis("Vertical", 0f);
                FieldWorld.Run(() => false, 0.5f);
            }
        }
    }
}

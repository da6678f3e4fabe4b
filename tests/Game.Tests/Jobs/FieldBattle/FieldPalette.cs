using System;
using Game.Tests.Support;
using UnityEngine;

namespace Game.Tests.Jobs.FieldBattle
{
    // the skill palette of the HUD, filled as the login fills it
    static class FieldPalette
    {
        // the palette fills once the bag is listed (INVENTRYLIST_BY_PAGE, one empty page); when the login's page has not come,
        // the page it still waits for comes with the player's next step (later bag lists stay the server's, of the real bag)
        public static bool Fill()
        {
            Action<BinaryInputStream, BinaryOutputStream> emptyBag = (rq, so) =>
            {
                so.WriteShort(0);                      // version
                so.WriteInt(100);                      // frames
                so.WriteInt(0);                        // items in all
                so.WriteInt(0);                        // this page
                so.WriteInt(1);                        // pages
                so.WriteInt(0);                        // items on this page
            };
            UGUI.SkillTouchButtonController[] buttons = ShortCutManager.m_inst.shortcutControllers;
            if (buttons[3].kind == ShortcutKind.Attack) return true;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, emptyBag);
            try
            {
                Input.SetAxis("Vertical", 1f);
                return FieldWorld.Run(() => buttons[3].kind == ShortcutKind.Attack, 5f);
            }
            finally
            {
                Input.SetAxis("Vertical", 0f);
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_PING, (rq, so) => { });
                FieldWorld.Run(() => false, 0.5f);
            }
        }
    }
}

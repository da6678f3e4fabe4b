using System;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ShortcutJobTests
    {
        // a new character's palette holds the default attack, jump and step (DefaultShortcut) on buttons 4-6 of its
        // first page; the page key (E) turns to the next, empty page and, past the last page, back to the first
        [Fact]
        public void PaletteHoldsTheDefaultSkillsAndThePageKeyTurnsItsPages()
        {
            FieldWorld.Enter();
            // the palette fills once the bag is listed (INVENTRYLIST_BY_PAGE, one empty page); the server stand-in does
            // not answer that request at the login, so the page the login still waits for comes with the next step
            Action<BinaryInputStream, BinaryOutputStream> emptyBag = (rq, so) =>
            {
                so.WriteShort(0);                      // version
                so.WriteInt(100);                      // frames
                so.WriteInt(0);                        // items in all
                so.WriteInt(0);                        // this page
                so.WriteInt(1);                        // pages
                so.WriteInt(0);                        // items on this page
            };
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, emptyBag);
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, emptyBag);
            ShortCutManager palette = ShortCutManager.m_inst;
            UGUI.SkillTouchButtonController[] buttons = palette.shortcutControllers;
            try
            {
                Input.SetAxis("Vertical", 1f);
                Assert.True(FieldWorld.Run(() => buttons[3].kind == ShortcutKind.Attack, 5f), "the palette was not filled");
            }
            finally
            {
                Input.SetAxis("Vertical", 0f);
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_PING, (rq, so) => { });
            }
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

// Stand-in for the game's servers: the shortcut sets (the palette's shortcuts saved to a set one by one and listed back).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Character
    {
        // the shortcut sets: (set, page, shortcut) -> (category, id); a place not in it is empty
        public readonly Dictionary<(int, int, int), (short, long)> ShortcutSets = new Dictionary<(int, int, int), (short, long)>();
    }

    public partial class GameSession
    {
        const int ShortcutSetCount = 3;                // the sets the save/load menu offers
        const int ShortcutsOfPage = 6;                 // a page's shortcuts (the palette's buttons, the client's POKET_ITEM_COUNT)

        // the requests of the shortcut sets; false for any other
        bool HandleShortcuts(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_SKILL_SHORTCUT_LIST: ShortcutList(); return true;
                case PacketType.PACKET_SKILL_SHORTCUT_ADD: ShortcutPut(type, request, true); return true;
                case PacketType.PACKET_SKILL_SHORTCUT_REMOVE: ShortcutPut(type, request, false); return true;
            }
            return false;
        }

        // SkillShortcutListRequest: SkillShortcutListResponse, the sets, pages (Consts ShortcutPageMax, as the client reads
        // it) and shortcuts a page, then every place of every set in that order (category 0 where empty)
        void ShortcutList()
        {
            int pages = ConstInt("ShortcutPageMax", 3);
            Character c = Character;
            Send(PacketType.PACKET_SKILL_SHORTCUT_LIST, so =>
            {
                so.WriteShort(ShortcutSetCount);
                so.WriteShort(pages);
                so.WriteShort(ShortcutsOfPage);
                lock (c.ShortcutSets)
                {
                    for (int set = 0; set < ShortcutSetCount; set++)
                    for (int page = 0; page < pages; page++)
                    for (int i = 0; i < ShortcutsOfPage; i++)
                    {
                        (short, long) shortcut;
                        c.ShortcutSets.TryGetValue((set, page, i), out shortcut);
                        so.WriteShort(shortcut.Item1);
                        so.WriteLongLong(shortcut.Item2);
                    }
                }
            });
        }

        // SkillShortcutAddRequest (set, page, shortcut, category, id) / SkillShortcutRemoveRequest (set, page, shortcut): one
        // place of a set kept or emptied; SkillShortcutAddResponse / SkillShortcutRemoveResponse (result)
        void ShortcutPut(PacketType type, BinaryInputStream request, bool add)
        {
            int set = request.ReadShort(), page = request.ReadShort(), i = request.ReadShort();
            short category = add ? request.ReadShort() : (short)0;
            long id = add ? request.ReadLongLong() : 0;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (set < 0 || set >= ShortcutSetCount || page < 0 || page >= ConstInt("ShortcutPageMax", 3) || i < 0 || i >= ShortcutsOfPage)
            {
                result = ServerApiResult.GAMEAPIRESULT_FAIL;
            }
            else
            {
                lock (Character.ShortcutSets)
                {
                    if (add) Character.ShortcutSets[(set, page, i)] = (category, id);
                    else Character.ShortcutSets.Remove((set, page, i));
                }
            }
            Send(type, so => so.WriteInt((int)result));
        }
    }
}

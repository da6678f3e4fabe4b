using Game.Tests.Support;

namespace Game.Tests.Jobs.TitleCharacter
{
    // Answers of the server stand-in that the jobs of this area need before their own requests (written in the order
    // the game's response classes read them).
    static class TitleCharacterAnswers
    {
        // InventoryListByPageResponsePacket (InventoryListResponsePacket.ReadV2): an empty bag of one page
        public static void EmptyBag()
        {
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) =>
            {
                so.WriteShort(0);                      // version
                so.WriteInt(100);                      // capacity
                so.WriteInt(0);                        // items
                so.WriteInt(0);                        // this page
                so.WriteInt(1);                        // pages
                so.WriteInt(0);                        // items on this page
            });
        }

        // what the skill menu asks: the learned skills (LerningSkillLoadResponsePacket: skill item 2) and the cleared
        // quests (QuestClearListResponse: none)
        public static void SkillMenu()
        {
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteInt(2);                        // learned: skill item 2
                so.WriteBool(false);                   // no gauges
                so.WriteInt(0);                        // player no (0: the asking one)
                so.WriteInt(0);                        // skills from slots
                so.WriteInt(0);                        // reincarnation bonus skills
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(0);
            });
        }
    }
}

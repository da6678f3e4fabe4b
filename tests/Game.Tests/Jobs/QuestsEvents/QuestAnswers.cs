using Game.Tests.Support;

namespace Game.Tests.Jobs.QuestsEvents
{
    // What the quest windows read besides the quests, answered plainly: an empty bag and garage (one page each),
    // nothing equipped, no special-defeat rooms, no achievement cleared.
    static class QuestAnswers
    {
        public static void Basics()
        {
            foreach (PacketType bag in new[] { PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE })
            {
                FieldWorld.Server.Answer(bag, bag, (rq, so) =>
                {
                    so.WriteShort(2); so.WriteInt(50); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
                });
            }
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                for (int i = 0; i < 7; i++) so.WriteLongLong(0L);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, PacketType.PACKET_TYPE_PVP_LIST_ROOM, (rq, so) =>
            {
                so.WriteLongLong(0L); so.WriteShort(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (rq, so) =>
            {
                so.WriteByte(0); so.WriteByte(0); so.WriteShort(0); so.WriteBool(false);
            });
        }
    }
}

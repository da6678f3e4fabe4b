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
    }
}

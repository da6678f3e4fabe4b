// Stand-in for the game's servers: the defense battles' join tickets (the defense stamina): each battle played to its result
// takes one, DEFENSE_GET_STATUS tells those left, and the recovery item (item sub kind DEFENSE_STAMINA_RECOVER) fills them.
namespace GameServer
{
    public partial class Character
    {
        // the join tickets spent of GameSession.DefenseStaminaMax, and the recovery items used (of DefenseStaminaItemUsesMax)
        public int DefenseStaminaSpent;
        public int DefenseStaminaItemUses;
    }

    public partial class GameSession
    {
        // the recovery items a character may use
        const int DefenseStaminaItemUsesMax = 1;

        // DefenseStatusGetResponse: the tickets left, their most, the recovery items used and their most
        void DefenseStatus()
        {
            Character c = Character;
            Send(PacketType.PACKET_TYPE_DEFENSE_GET_STATUS, so =>
            {
                so.WriteInt(DefenseStaminaMax - c.DefenseStaminaSpent);
                so.WriteInt(DefenseStaminaMax);
                so.WriteInt(c.DefenseStaminaItemUses);
                so.WriteInt(DefenseStaminaItemUsesMax);
            });
        }

        // DefenseStaminaRecoverItemUseRequest (item number): its result; a recovery item of the bag is used up and fills the
        // tickets, unless they are full or the character has used its recovery items
        void DefenseStaminaRecover(BinaryInputStream request)
        {
            int itemNo = request.ReadInt();
            Character c = Character;
            ItemRow row = ItemRows.Find(itemNo);
            BagItem item;
            lock (c.Bag) item = c.Bag.Find(b => b.No == itemNo);
            InventoryUseResponsePacket.Result result;
            if (item == null || row == null || row.SubKind != (int)ItemElementBase.NewItemSubKind.DEFENSE_STAMINA_RECOVER
                || c.DefenseStaminaItemUses >= DefenseStaminaItemUsesMax)
            {
                result = InventoryUseResponsePacket.Result.NG_NON;
            }
            else if (c.DefenseStaminaSpent == 0)
            {
                result = InventoryUseResponsePacket.Result.NG_MAX_DEFENSE_STAMINA;
            }
            else
            {
                c.Take(item, 1);
                c.DefenseStaminaSpent = 0;
                c.DefenseStaminaItemUses++;
                result = InventoryUseResponsePacket.Result.OK;
            }
            Send(PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE, so => so.WriteByte((int)result));
        }
    }
}

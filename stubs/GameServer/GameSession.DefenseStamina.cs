// Stand-in for the game's servers: the defense battles' join tickets (the defense stamina): each battle played to its result
// takes one, DEFENSE_GET_STATUS tells those left, and the recovery item (item sub kind DEFENSE_STAMINA_RECOVER) fills them;
// the league's recovery item (LEAGUE_STAMINA_RECOVER, used from the bag) fills the league's stamina alike.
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

        // DefenseStaminaRecoverItemUseRequest (item number): its result; a recovery item of the bag fills the tickets
        // (StaminaRecover), an item not held or of another kind is refused
        void DefenseStaminaRecover(BinaryInputStream request)
        {
            int itemNo = request.ReadInt();
            Character c = Character;
            ItemRow row = ItemRows.Find(itemNo);
            BagItem item;
            lock (c.Bag) item = c.Bag.Find(b => b.No == itemNo);
            InventoryUseResponsePacket.Result result = item == null || row == null || row.SubKind != (int)ItemElementBase.NewItemSubKind.DEFENSE_STAMINA_RECOVER
                ? InventoryUseResponsePacket.Result.NG_NON
                : StaminaRecover(item, ref c.DefenseStaminaSpent, ref c.DefenseStaminaItemUses, DefenseStaminaItemUsesMax,
                    InventoryUseResponsePacket.Result.NG_NON, InventoryUseResponsePacket.Result.NG_MAX_DEFENSE_STAMINA);
            Send(PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE, so => so.WriteByte((int)result));
        }

        // a stamina's recovery item (the defense's tickets, the league's stamina) is used up: the stamina spent is filled and
        // one more of the character's recovery items used; refused (usedUp) past their most, or (full) with nothing spent
        InventoryUseResponsePacket.Result StaminaRecover(BagItem item, ref int spent, ref int uses, int usesMax,
            InventoryUseResponsePacket.Result usedUp, InventoryUseResponsePacket.Result full)
        {
            if (uses >= usesMax) return usedUp;
            if (spent == 0) return full;
            Character.Take(item, 1);
            spent = 0;
            uses++;
            return InventoryUseResponsePacket.Result.OK;
        }
    }
}

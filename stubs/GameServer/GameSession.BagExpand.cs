// Stand-in for the game's servers: the bag's expansion items (the AC shop's bag frame and weight items), used from the bag.
namespace GameServer
{
    public partial class Character
    {
        public int BagFrames;              // the bag's frames after an expansion item (0: the server's setting for all)
    }

    public partial class GameSession
    {
        // the bag's frames of the character (InventoryList, its pages, InventoryFullList)
        int BagFramesOf(Character c)
        {
            return c.BagFrames > 0 ? c.BagFrames : m_Server.Settings.NewCharacter.BagFrames;
        }

        // an expansion item (sub kind BAG_LIMIT_EXPAND or WEIGHT_LIMIT_EXPAND) is used up and sets the bag's frames to Consts
        // BagLimitBase + BagLimitExtendMax, or its weight limit to BagWeightBase + BagWeightExtendMax: the values its
        // description (ItemElementBase.AddFixedDescFor*LimitExpandItem) says the bag comes to
        InventoryUseResponsePacket.Result BagExpand(BagItem item, ItemRow row)
        {
            var status = m_Server.Settings.NewCharacter;
            if (row.SubKind == (int)ItemElementBase.NewItemSubKind.BAG_LIMIT_EXPAND)
            {
                Character.BagFrames = ConstInt("BagLimitBase", status.BagFrames) + ConstInt("BagLimitExtendMax", 0);
            }
            else
            {
                Character.MaxWeight = ConstInt("BagWeightBase", status.MaxWeight) + ConstInt("BagWeightExtendMax", 0);
            }
            Character.Take(item, 1);
            m_Server.Log("[game] " + m_Name + " " + Character.Name + " bag frames " + BagFramesOf(Character) + ", max weight " + Character.MaxWeight);
            return InventoryUseResponsePacket.Result.OK;
        }
    }
}

// Stand-in for the game's servers: the crystal and element cases' places and their expansion tickets, used from the cases.
namespace GameServer
{
    public partial class Character
    {
        public int CrystalCasePlaces;      // the crystal case's places after its ticket (0: the first places)
        public int ElementCasePlaces;      // the element case's places after its ticket (0: the first places)
    }

    public partial class GameSession
    {
        const int CaseFirstPlaces = 10;    // the places of a case not expanded

        // the places of the character's crystal or element case (CaseList, and the room its items find)
        static int CasePlacesOf(Character c, bool crystal)
        {
            int places = crystal ? c.CrystalCasePlaces : c.ElementCasePlaces;
            return places > 0 ? places : CaseFirstPlaces;
        }

        // whether the item is a case's expansion ticket (Consts CrystalCaseLimitExtendItem, ElementCaseLimitExtendItem: what the
        // cases' expansion bars use)
        bool IsCaseTicket(BagItem item)
        {
            return item.No == ConstInt(GameConstants.CRYSTALCASE_LIMIT_EXTEND_ITEM, 0) || item.No == ConstInt(GameConstants.ELEMENTCASE_LIMIT_EXTEND_ITEM, 0);
        }

        // a case's expansion ticket is used up and sets its case's places to Consts CrystalCaseLimitExtendMax or
        // ElementCaseLimitExtendMax (else the client's 100 and 50): the places its description
        // (ItemElementBase.AddFixedDescFor*CaseExpandItem) says the case comes to; a case that has them already: NG_MAX_EXPAND,
        // the ticket kept
        InventoryUseResponsePacket.Result CaseExpand(BagItem item)
        {
            Character c = Character;
            bool crystal = item.No == ConstInt(GameConstants.CRYSTALCASE_LIMIT_EXTEND_ITEM, 0);
            int limit = crystal ? ConstInt(GameConstants.CRYSTALCASE_LIMIT_EXTEND_MAX, 100) : ConstInt(GameConstants.ELEMENTCASE_LIMIT_EXTEND_MAX, 50);
            if (CasePlacesOf(c, crystal) >= limit)
            {
                return InventoryUseResponsePacket.Result.NG_MAX_EXPAND;
            }
            if (crystal) c.CrystalCasePlaces = limit;
            else c.ElementCasePlaces = limit;
            c.Take(item, 1);
            m_Server.Log("[game] " + m_Name + " " + c.Name + (crystal ? " crystal" : " element") + " case places " + limit);
            return InventoryUseResponsePacket.Result.OK;
        }
    }
}

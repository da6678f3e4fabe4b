// Stand-in for the game's servers: what the my room's workshop keeps of a character (furniture creation).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Character
    {
        public readonly Dictionary<int, int[]> RecipeDeliveries = new Dictionary<int, int[]>();   // recipe → its 4 materials delivered (MYROOM_DELIVERY_ITEM)
        public readonly List<WorkshopSlot> Workshop = new List<WorkshopSlot>();                   // the pieces being made (MYROOM_START_CREATE)
    }

    // a piece of the MyRoomRecipe rows being made in a slot of the workshop
    public class WorkshopSlot
    {
        public int Slot;
        public int Recipe;
        public long Started;                   // unix time (s)
    }
}

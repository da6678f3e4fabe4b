// Stand-in for the game's servers: what an account keeps of its characters' deletion (the deleted ones may be restored).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        // characters deleted from the list (CHRDEL), in the order deleted; their names stay taken
        public readonly List<Character> DeletedCharacters = new List<Character>();
    }
}

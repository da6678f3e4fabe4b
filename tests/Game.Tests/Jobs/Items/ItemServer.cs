using System.Linq;
using Game.Tests.Support;
using GameServer;

namespace Game.Tests.Jobs.Items
{
    // What the item jobs start from: the items a new character cannot have, put into Alice's bag in the server stand-in
    // (its state, from which it answers the jobs' requests itself).
    public static class ItemServer
    {
        // Alice as the server stand-in keeps her (the account signed in with the client's id and token)
        public static Character Alice
        {
            get
            {
                Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
                return FieldWorld.Server.Accounts.FindCharacter(account, PlayerController.inst.playerStatus.charaNo);
            }
        }

        // empties Alice's bag and equipment, then puts in the items (item number, count) of ServerResources/dat/Items.json;
        // their bag items in that order
        public static BagItem[] Hold(params (int no, int count)[] items)
        {
            Character alice = Alice;
            lock (alice.Bag) alice.Bag.Clear();
            System.Array.Clear(alice.Equip, 0, alice.Equip.Length);
            System.Array.Clear(alice.AvatarEquip, 0, alice.AvatarEquip.Length);
            lock (alice.EquipSets) alice.EquipSets.Clear();
            alice.Hp = alice.MaxHp;
            FieldWorld.Server.ClearAnswers();
            // the stand-in's own writers of the bag and equipment lists (GameSession.Items.cs), until its core answers call them
            GameServer.Server server = FieldWorld.Server;
            server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) => {
                rq.ReadByte();
                int page = rq.ReadInt();
                GameSession.WriteBagPage(so, alice, 100, rq.ReadShort(), page);
            });
            server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, PacketType.PACKET_TYPE_INVENTRYLIST, (rq, so) => GameSession.WriteInventoryList(so, alice, 100));
            server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) => GameSession.WriteEquipList(so, alice));
            // nor does it keep a warehouse yet (GARAGE_LIST_BY_PAGE, asked for by the jobs that count what a character owns): empty
            server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) => {
                rq.ReadByte();
                int page = rq.ReadInt();
                GameSession.WriteItemPage(so, new BagItem[0], 50, rq.ReadShort(), page);
            });
            return items.Select(i => alice.Give(i.no, i.count)).ToArray();
        }

        // closes what a test left open: the windows the game registered for deletion, then the job's manager, and shows the
        // main UI again (as closing the job's window does)
        public static void Leave()
        {
            CommonApiBase.AllDeleteUIObject();
            FieldWorld.Leave();
            UIManager.MainUIVisible = true;
        }
    }
}

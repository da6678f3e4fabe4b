// Stand-in for the game's servers: the challenge dungeon's reward boxes. Each member's box of a floor holds the drops of the
// monsters it defeated on that floor (instead of the bag); on the rewards' floor the box is judged (CHALLENGEITEM_EXPERT, for
// the judge item of Consts RewardJudgeItemNo), opened (CHALLENGEITEM_PAY: the first box of the room free, each further one
// ChallengeDungeon open_fee times open_fee_scale for each box opened before it) and its items taken into the bag or the
// warehouse (CHALLENGEITEM_GAIN).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    // a member's reward box of a challenge floor: its state (ChallengeItemListResponse.BoxInfo: 0 closed, 1 judged, 2 opened)
    // and its items (item number -> how many)
    public class ChallengeBox
    {
        public int State;
        public readonly List<(int No, int Count)> Items = new List<(int No, int Count)>();
    }

    public partial class Room
    {
        public readonly Dictionary<(int, int), ChallengeBox> Boxes = new Dictionary<(int, int), ChallengeBox>();   // (character, floor) -> its box
    }

    public partial class GameSession
    {
        // a result as the log names it (names that share OK's number print as another)
        static string Told(ServerApiResult result)
        {
            return result == ServerApiResult.GAMEAPIRESULT_OK ? "OK" : result.ToString();
        }

        // the character's box of that floor of the room (made empty when asked for the first time)
        static ChallengeBox Box(Room room, int character, int floor)
        {
            lock (room)
            {
                if (!room.Boxes.TryGetValue((character, floor), out ChallengeBox box)) room.Boxes[(character, floor)] = box = new ChallengeBox();
                return box;
            }
        }

        // a drop on a challenge floor goes into the character's box of the floor
        void BoxDrop(Character c, Room room, int item)
        {
            ChallengeBox box = Box(room, c.No, room.FloorNo);
            lock (room)
            {
                int i = box.Items.FindIndex(it => it.No == item);
                if (i < 0) box.Items.Add((item, 1));
                else box.Items[i] = (item, box.Items[i].Count + 1);
            }
        }

        // the character's challenge room whose floor it cleared, with its box of that floor; null for another floor
        Room ClearedRoom(int floor, out ChallengeBox box)
        {
            Room room = Character != null ? m_Server.FindRoom(Character.RoomUid) : null;
            box = null;
            if (room == null || room.Mode != (int)PvpRoomMode.Challenge) return null;
            lock (room)
            {
                if (!room.ClearedFloors.Contains(floor)) return null;
            }
            box = Box(room, Character.No, floor);
            return room;
        }

        // ChallengeItemPayRequest (floor): ChallengeItemPayResponse; the box of that floor is opened for its fee, taken from the
        // character's money; BUY_ERR_MONEYNOTENOUGH when the money is short, INVAILD_PARAMETER for a box not there or opened
        void ChallengeBoxPay(BinaryInputStream request)
        {
            int floor = request.ReadInt();
            Character c = Character;
            Room room = ClearedRoom(floor, out ChallengeBox box);
            var dungeon = room != null ? m_Server.Table("ChallengeDungeon").Find(r => (int)r["dungeon_id"] == room.MissionNo) : null;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            int fee = 0;
            if (dungeon != null && box.State < 2)
            {
                int opened;
                lock (room) opened = room.Boxes.Count(b => b.Key.Item1 == c.No && b.Value.State == 2);
                fee = opened == 0 ? 0 : (int)dungeon["open_fee"];
                for (int i = 1; i < opened; i++) fee = (int)Math.Floor(fee * (float)dungeon["open_fee_scale"]);
                result = ServerApiResult.BUY_ERR_MONEYNOTENOUGH;
                lock (c.Bag)
                {
                    if (c.Money >= fee)
                    {
                        c.Money -= fee;
                        box.State = 2;
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " " + c?.Name + " opens the reward box of floor " + floor + " for " + fee + " G: " + Told(result));
            Send(PacketType.PACKET_TYPE_CHALLENGEITEM_PAY, so => so.WriteInt((int)result));
        }

        // ChallengeItemGainRequest (floor, to the warehouse, amount, item, uneven reduce, slots): ChallengeItemGainResponse; that
        // many of the item go from the opened box of that floor into the bag or the warehouse; AlreadyTaken when the box holds
        // fewer, INVAILD_PARAMETER for a box not there or not opened
        void ChallengeBoxGain(BinaryInputStream request)
        {
            int floor = request.ReadInt();
            bool toGarage = request.ReadBool();
            int amount = request.ReadShort();
            int item = request.ReadInt();
            Character c = Character;
            Room room = ClearedRoom(floor, out ChallengeBox box);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            if (room != null && box.State == 2 && amount > 0)
            {
                lock (room)
                {
                    int i = box.Items.FindIndex(it => it.No == item);
                    result = i >= 0 && box.Items[i].Count >= amount ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.AlreadyTaken;
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        if (box.Items[i].Count == amount) box.Items.RemoveAt(i);
                        else box.Items[i] = (item, box.Items[i].Count - amount);
                    }
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK && !toGarage) c.Give(item, amount);
            else if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                lock (c.Bag)
                {
                    BagItem kept = c.Garage.Find(b => b.No == item);
                    if (kept == null) c.Garage.Add(kept = new BagItem { Uid = c.NewItemUid(), No = item, Upgrade = ItemRows.FreshLevel(item) });
                    kept.Count += amount;
                }
            }
            m_Server.Log("[game] " + m_Name + " " + c?.Name + " takes " + amount + " of item " + item + " from the reward box of floor " + floor
                + (toGarage ? " into the warehouse: " : ": ") + Told(result));
            Send(PacketType.PACKET_TYPE_CHALLENGEITEM_GAIN, so => so.WriteInt((int)result));
        }

        // ChallengeItemExpertRequest (the judge item's unique number): ChallengeItemExpertResponse; one judge item (Consts
        // RewardJudgeItemNo) is spent and the character's closed boxes of its challenge room are judged; CHALLENGE_ITEM_NUM_ERR
        // when the bag holds no such item
        void ChallengeBoxJudge(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Character c = Character;
            Room room = c != null ? m_Server.FindRoom(c.RoomUid) : null;
            var judge = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "RewardJudgeItemNo");
            BagItem item = c?.FindItem(uid);
            ServerApiResult result = ServerApiResult.CHALLENGE_ITEM_NUM_ERR;
            if (room == null || room.Mode != (int)PvpRoomMode.Challenge) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (item != null && judge != null && item.No == int.Parse((string)judge["value0"]))
            {
                c.Take(item, 1);
                lock (room)
                {
                    foreach (var box in room.Boxes.Where(b => b.Key.Item1 == c.No && b.Value.State == 0)) box.Value.State = 1;
                }
                result = ServerApiResult.GAMEAPIRESULT_OK;
            }
            m_Server.Log("[game] " + m_Name + " " + c?.Name + " judges the reward boxes with item " + uid + ": " + Told(result));
            Send(PacketType.PACKET_TYPE_CHALLENGEITEM_EXPERT, so => so.WriteInt((int)result));
        }
    }
}

// Stand-in for the game's servers: the quest map, the room of a special defeat quest (its maker's own map of the quest's
// special_defeat_field_no, made by PVP_MAKE_ROOM of mode SpecialDefeatQuest): the room is kept as a quest map (MapQuest),
// the count of its monsters is told as they fall, its clear lets the quest be reported (QUEST_CLEAR_RESERVE).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Character
    {
        // the special defeat quests whose quest map the character cleared and reserved (QUEST_CLEAR_RESERVE): done, to report
        public readonly HashSet<int> QuestMapClears = new HashSet<int>();
    }

    public partial class GameSession
    {
        // a special defeat quest's room is the quest's map: it is made, listed and detailed as a quest map (PvpRoomMode.MapQuest,
        // which the client runs with its QuestMapController)
        static int RoomModeOf(int asked)
        {
            return asked == (int)PvpRoomMode.SpecialDefeatQuest ? (int)PvpRoomMode.MapQuest : asked;
        }

        // the quest map's monsters as its play begins or one falls: DUNGEON_START / DUNGEON_DEFEAT_ENEMY_COUNT_NOTIFY (those
        // standing, all placed) to the members in its map
        void QuestMapEnemyCount(Room room, bool start)
        {
            if (room.Mode != (int)PvpRoomMode.MapQuest) return;
            int left = Mobs.In(room.MapNo, room.Uid).Length;
            int all = m_Server.Table("FieldMonsters").FindAll(r => (int)r["field_no"] == room.MapNo).Count;
            foreach (GameSession s in RoomMembers(room))
            {
                s.Push(start ? PacketType.PACKET_TYPE_DUNGEON_START_ENEMY_COUNT_NOTIFY : PacketType.PACKET_TYPE_DUNGEON_DEFEAT_ENEMY_COUNT_NOTIFY, so =>
                {
                    so.WriteInt(left);
                    so.WriteInt(all);
                });
            }
        }

        // QuestClearReserveRequest (quest): QuestClearReserveResponse OK when the character stands in the cleared quest map of
        // that quest, which it has taken: the quest is done, to be reported (QUEST_FINISH); INVAILD_PARAMETER otherwise
        void QuestClearReserve(BinaryInputStream request)
        {
            int quest = request.ReadInt();
            Character c = Character;
            Room room = c != null ? m_Server.FindRoom(c.RoomUid) : null;
            bool ok = room != null && room.Mode == (int)PvpRoomMode.MapQuest && room.MissionNo == quest && room.Cleared
                && c.AcceptedQuests.Contains(quest);
            if (ok)
            {
                lock (c.QuestMapClears) c.QuestMapClears.Add(quest);
                m_Server.Log("[game] " + m_Name + " " + c.Name + " cleared the quest map of quest " + quest);
            }
            Send(PacketType.PACKET_TYPE_QUEST_CLEAR_RESERVE, so => so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // the quest's clear was reserved in its cleared quest map (QuestAcceptInfo.clear_reserve: the client counts the quest
        // done)
        static bool QuestMapReserved(Character c, int quest)
        {
            lock (c.QuestMapClears) return c.QuestMapClears.Contains(quest);
        }

        // a special defeat quest is done once its quest map was cleared (QuestClearReserve)
        bool QuestMapDone(Character c, int kind, int quest)
        {
            return kind != (int)QuestElement.QUEST_KIND.SPL_DEF || QuestMapReserved(c, quest);
        }
    }
}

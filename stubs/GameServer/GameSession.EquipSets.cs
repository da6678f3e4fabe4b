// Stand-in for the game's servers: the change of equipment set (the equipment and avatar windows' set button): the
// character wears what the set chosen holds, as EQUIP_SET_SAVE kept it.
using System;

namespace GameServer
{
    public partial class GameSession
    {
        // the equipment parts in the order a set keeps them (tops, bottoms, cap, weapons, accessories 1-4: EquipSetSaveRequest);
        // its avatar parts follow in EquipListResponsePacket.AvatarParts' order
        static readonly EquipListResponsePacket.EquipParts[] SetEquipParts =
        {
            EquipListResponsePacket.EquipParts.TOP, EquipListResponsePacket.EquipParts.UNDER, EquipListResponsePacket.EquipParts.HEAD,
            EquipListResponsePacket.EquipParts.RIGHT, EquipListResponsePacket.EquipParts.LEFT, EquipListResponsePacket.EquipParts.ACCESSARY1,
            EquipListResponsePacket.EquipParts.ACCESSARY2, EquipListResponsePacket.EquipParts.ACCESSARY3, EquipListResponsePacket.EquipParts.ACCESSARY4,
        };

        // EquipSetEquipRequest (set, equipment only, avatars only): EquipSetEquipResponse OK; the parts of the set's kind take
        // its items (an item no longer in the bag leaves its part empty, a set never saved empties them all), then the status
        void EquipSetEquip(BinaryInputStream request)
        {
            int setNo = request.ReadInt();
            bool equipOnly = request.ReadBool();
            bool avatarOnly = request.ReadBool();
            long[] set;
            lock (Character.EquipSets)
            {
                set = Character.EquipSets.TryGetValue(setNo, out set) ? (long[])set.Clone() : new long[18];
            }
            Func<long, long> held = uid => uid != 0 && Character.FindItem(uid) != null ? uid : 0;
            if (!avatarOnly)
            {
                for (int i = 0; i < SetEquipParts.Length; i++) Character.Equip[(int)SetEquipParts[i]] = held(set[i]);
            }
            if (!equipOnly)
            {
                for (int i = 0; i < (int)EquipListResponsePacket.AvatarParts.MAX; i++) Character.AvatarEquip[i] = held(set[SetEquipParts.Length + i]);
            }
            Send(PacketType.PACKET_TYPE_EQUIP_SET_EQUIP, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
            if (!avatarOnly) PushChrStat(Character);   // its status with the set's equipment (CHRSTAT): the 戦闘力 it gives
        }
    }
}

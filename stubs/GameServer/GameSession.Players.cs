// Stand-in for the game's servers: the other players of a field, told to each player (their appearance, moves and leaving).
using System;

namespace GameServer
{
    // Each player is told of the others who stand with it (the same field, room and channel) as of the field's monsters: where
    // they stand (MOVE_DETAIL, at each move and every few seconds, which the client also takes as a sign of life), their jumps
    // and rolls, who sits on a seat it does not know (CHRINFO: CHRAVATAR, then CHRINFO_LIGHT) and who left (MOBFIELDOUT).
    public partial class GameSession
    {
        // the sessions whose characters stand with this one, but this one
        GameSession[] Beside()
        {
            Character c = Character;
            if (c == null || Seat == 0)
            {
                return new GameSession[0];
            }
            long room = MobRoom();
            int channel = m_Channel;
            return Array.FindAll(m_Listener.InField(c.FieldNo, this), s => s.MobRoom() == room && s.m_Channel == channel);
        }

        // MoveDetailResponsePacket: where this character stands and how it faces, to those beside it
        internal void TellMoved()
        {
            Character c = Character;
            int seat = Seat;
            if (c == null || seat == 0)
            {
                return;
            }
            float[] place = new float[6];
            Array.Copy(c.Position, 0, place, 0, 3);
            Array.Copy(c.Rotation, 0, place, 3, 3);
            foreach (GameSession s in Beside())
            {
                s.Send(PacketType.PACKET_TYPE_MOVE_DETAIL, so =>
                {
                    so.WriteByte(seat & 0xFF);
                    for (int i = 0; i < 6; i++)
                    {
                        so.WriteJavaFloat(place[i]);
                    }
                    so.WriteByte(seat >> 8);
                });
            }
        }

        // JumpRequestPacket (stick, where it jumps from) and RollingRequestPacket (direction, where it rolls from): the same, with
        // this character's seat, to those beside it, whose clients show the jump or the roll (JumpResponsePacket,
        // RollingResponsePacket); the character stands where it starts
        void TellLeap(PacketType type, BinaryInputStream request)
        {
            float[] values = new float[type == PacketType.PACKET_TYPE_JUMP ? 5 : 6];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = request.ReadJavaFloat();
            }
            Character c = Character;
            int seat = Seat;
            if (c == null || seat == 0)
            {
                return;
            }
            Array.Copy(values, values.Length - 3, c.Position, 0, 3);
            foreach (GameSession s in Beside())
            {
                s.Send(type, so =>
                {
                    so.WriteByte(seat & 0xFF);
                    foreach (float v in values)
                    {
                        so.WriteJavaFloat(v);
                    }
                    so.WriteByte(seat >> 8);
                });
            }
        }

        // this character leaves its field (another field, the title, or the connection closed): those beside it are told
        void TellLeft()
        {
            int seat = Seat;
            foreach (GameSession s in Beside())
            {
                s.TellOut(seat);
            }
        }

        // ChrAvatarResponsePacket: how the character on a seat looks (its body, and the items it wears and the avatars over them)
        void SendAvatar(int seat, Character c)
        {
            Func<EquipListResponsePacket.EquipParts, int> worn = part => WornItemNo(c, c.Equip[(int)part]);
            Func<EquipListResponsePacket.AvatarParts, int> avatar = part => WornItemNo(c, c.AvatarEquip[(int)part]);
            Send(PacketType.PACKET_TYPE_CHRAVATAR, so =>
            {
                so.WriteByte(seat & 0xFF);
                so.WriteInt(c.Gender);
                so.WriteInt(c.Face);
                so.WriteInt(c.HairStyle);
                so.WriteInt(worn(EquipListResponsePacket.EquipParts.TOP));
                so.WriteInt(worn(EquipListResponsePacket.EquipParts.UNDER));
                so.WriteInt(c.SkinColor);
                so.WriteInt(c.HairColor);
                so.WriteInt(worn(EquipListResponsePacket.EquipParts.RIGHT));
                so.WriteInt(worn(EquipListResponsePacket.EquipParts.LEFT));
                so.WriteInt(worn(EquipListResponsePacket.EquipParts.HEAD));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.TOP));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.UNDER));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.HEAD));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.RIGHT));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.LEFT));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.ACCESSARY1));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.ACCESSARY2));
                so.WriteByte(seat >> 8);
                so.WriteInt(2);                        // avatar accessory slots open
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.ACCESSARY3));
                so.WriteInt(avatar(EquipListResponsePacket.AvatarParts.ACCESSARY4));
            });
        }

        // the item number of a worn item (its unique number; 0: none)
        static int WornItemNo(Character c, long uid)
        {
            BagItem item = uid != 0 ? c.FindItem(uid) : null;
            return item != null ? item.No : 0;
        }
    }
}

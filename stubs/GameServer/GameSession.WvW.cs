// Stand-in for the game's servers: the WvW world's side of a connection (the characters copied there by WORLDOVER_COPY).
using System;

namespace GameServer
{
    public partial class GameSession
    {
        // this connection came to the WvW world's port
        bool InWvWWorld { get { return m_Server.IsWvWWorld(m_Listener); } }

        // the characters of this connection's world: on the WvW world the copies of those that have one
        Character[] OfWorld(Character[] characters)
        {
            return InWvWWorld ? Array.FindAll(Array.ConvertAll(characters, c => c.WvWCopy), c => c != null) : characters;
        }

        // the character itself, or its copy on the WvW world (null when it has none)
        Character OfWorld(Character character)
        {
            return character != null && InWvWWorld ? character.WvWCopy : character;
        }
    }

    public partial class Character
    {
        // the character's copy on the WvW world (null: not copied); it plays there under the character's number
        public Character WvWCopy;

        // a copy of the character as it is now (its number, looks and status) on the WvW world, at a place of a field there,
        // holding the items taken (of the character's bag) and the crystals bought as its money
        public Character CopyToWvW(long[] itemsTaken, int crystals, int fieldNo, float[] position, float angle)
        {
            var copy = new Character
            {
                No = No, Name = Name, Gender = Gender, HairStyle = HairStyle, HairColor = HairColor, SkinColor = SkinColor, Job = Job,
                Face = Face, SetNo = SetNo, Level = Level, Hp = MaxHp, MaxHp = MaxHp, Sp = MaxSp, MaxSp = MaxSp, Str = Str, Dex = Dex,
                Int = Int, Vit = Vit, Men = Men, Money = crystals, MaxWeight = MaxWeight, ChargeSpeed = ChargeSpeed,
                MoveSpeedRate = MoveSpeedRate, FieldNo = fieldNo, WvWForce = WvWForce, WvWRank = WvWRank,
            };
            Array.Copy(position, copy.Position, 3);
            copy.Rotation[1] = angle;
            foreach (long uid in itemsTaken)
            {
                BagItem item = FindItem(uid);
                if (item == null) continue;
                copy.Bag.Add(new BagItem { Uid = item.Uid, No = item.No, Count = item.Count, Upgrade = item.Upgrade, Exp = item.Exp, Element = item.Element, MonsterType = item.MonsterType });
            }
            return copy;
        }
    }
}

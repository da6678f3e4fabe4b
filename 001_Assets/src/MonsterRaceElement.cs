/*
 * Holds one monster race's byte id, name and display_mobbook flag; the enum numbers races starting
 * from INVALID at 0.
 */
using System.Diagnostics;

[DebuggerDisplay("Id = {id}, Name = {name}")]
public class MonsterRaceElement
{
    public byte id;

    public string name;

    public bool display_mobbook;

    public enum MONSTER_RACE : byte
    {
        INVALID,
        ANIMAL,
        INSECT,
        PLANT,
        AQUATIC,
        HUMAN,
        SPIRIT,
        ASMODIAN,
        PHANTOM
    }
}

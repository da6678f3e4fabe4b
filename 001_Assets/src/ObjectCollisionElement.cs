/*
 * Holds one collision record: an id, a shape kind, three float dimensions and a friend-collision
 * flag. ReadElement builds a record from a binary reader, and shape returns the three floats
 * together as one Vector3.
 */
using Avabel;
using UnityEngine;

public class ObjectCollisionElement
{
    public enum Type
    {
        Sphere = 0,
        Cylinder,
        HollowBox,
        HollowCylinder,
        Pipe,
    }

    public ObjectCollisionElement()
    {
    }

    #region field

    public virtual int id
    {
        get;
        set;
    }

    public virtual Type type
    {
        get;
        set;
    }

    protected virtual float value1
    {
        get;
        set;
    }

    protected virtual float value2
    {
        get;
        set;
    }

    protected virtual float value3
    {
        get;
        set;
    }

    /// <summary>
    /// A new Vector3 is built on each read, so changing the returned vector does not change value1
    /// to value3.
    /// </summary>
    public virtual Vector3 shape
    {
        get { return new Vector3(value1, value2, value3); }
    }

    public virtual bool friend_collision
    {
        get;
        set;
    }

    #endregion

    /// <summary>
    /// The read order must match the binary layout: int id, int type, three floats, then a bool.
    /// The type int is cast with no range check, so a stored 9 becomes an undefined Type value
    /// rather than an error.
    /// </summary>
    public static ObjectCollisionElement ReadElement(BinaryStreamReader reader)
    {
        return new ObjectCollisionElement
        {
            id = reader.ReadInt(),
            type = (Type)reader.ReadInt(),
            value1 = reader.ReadFloat(),
            value2 = reader.ReadFloat(),
            value3 = reader.ReadFloat(),
            friend_collision = reader.ReadBool()
        };
    }
}

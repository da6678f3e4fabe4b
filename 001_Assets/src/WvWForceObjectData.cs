/*
 * Reads force-object placement records from a master data stream into an array and filters them by
 * field number. Create seeks to each record before reading its fields. FindAll returns null before
 * Create has filled the array, and an empty array when no element matches.
 */
using System;
using UnityEngine;

public class WvWForceObjectData : MasterData<WvWForceObjectElement>
{
    public WvWForceObjectData()
    {
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        WvWForceObjectElement[] tmp = this.elements = new WvWForceObjectElement[element_count];

        for (int i = 0; i < element_count; ++i)
        {
            dis.seekElementAt(i);

            WvWForceObjectElement elem = tmp[i] = new WvWForceObjectElement();
            elem.field_no = dis.readInt();
            elem.force_type = dis.readInt();
            elem.resource_path = dis.readUtf8Len1();
            elem.position = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
            // The stored float is a yaw angle in degrees around the world up axis.
            elem.rotation = Quaternion.AngleAxis(dis.readFloat(), Vector3.up);
        }
    }

    public WvWForceObjectElement[] FindAll(int field_no)
    {
        // Copying the field to a local keeps the null check and the search on the same array.
        var tmpElements = this.elements;
        if (tmpElements == null)
        {
            return null;
        }

        return Array.FindAll(tmpElements, element => element.field_no == field_no);
    }
}

public class WvWForceObjectElement
{
    public int field_no;
    public int force_type;
    public string resource_path;
    public Vector3 position;
    public Quaternion rotation;
}

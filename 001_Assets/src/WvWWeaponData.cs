/*
 * Reads mounted-weapon records from a master data stream into an array and finds single elements
 * by unique id or by linked object id. Create seeks to each record and then reads its fields in
 * layout order. Per-force mob numbers, rotation limits and speeds, and camera distance and height
 * limits are all stored as read.
 */
using UnityEngine;

public class WvWWeaponData : MasterData<WvWWeaponElement>
{
    public WvWWeaponData()
    {
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        WvWWeaponElement[] tmp = this.elements = new WvWWeaponElement[element_count];

        for (int i = 0; i < element_count; ++i)
        {
            dis.seekElementAt(i);

            WvWWeaponElement elem = tmp[i] = new WvWWeaponElement();
            elem.uniqueID = dis.readInt();
            elem.wvwObjID = dis.readInt();
            elem.wvwMobNo = dis.readInt();
            elem.wvwRedMobNo = dis.readInt();
            elem.wvwBlueMobNo = dis.readInt();
            elem.wvwGreenMobNo = dis.readInt();
            // The skill table id is read as a single byte, unlike the int fields around it.
            elem.weaponSkillTableId = dis.readByte();
            elem.rotateYUpperLimit = dis.readFloat();
            elem.rotateYLowerLimit = dis.readFloat();
            elem.rotateYSpeed = dis.readFloat();
            elem.rotateXUpperLimit = dis.readFloat();
            elem.rotateXLowerLimit = dis.readFloat();
            elem.rotateXSpeed = dis.readFloat();
            elem.boardingEmotionID = dis.readInt();
            elem.defaultCameraDistance = dis.readFloat();
            elem.maxCameraDistance = dis.readFloat();
            elem.minCameraDistance = dis.readFloat();
            elem.maxCameraHegiht = dis.readFloat();
            elem.minCameraHegiht = dis.readFloat();
        }
    }
    public WvWWeaponElement FindUniqueID(int uniqueID)
    {
        WvWWeaponElement element = null;
        // The first delegate stores each hit in the local. If several elements match, which one is
        // kept depends on how Find reports hits. Null comes back when none match.
        Find((hitElement) => element = hitElement, check => check.uniqueID == uniqueID);
        return element;
    }
    public WvWWeaponElement FindWvWObjID(int wvwObjID)
    {
        WvWWeaponElement element = null;
        // Uses the same pattern keyed on the linked object id, and returns null when no element
        // matches.
        Find((hitElement) => element = hitElement, check => check.wvwObjID == wvwObjID);
        return element;
    }
}

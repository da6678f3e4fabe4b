/*
 * Loads a weapon-skill master table from a binary stream. It reads a fixed-layout record for each
 * element, and FindTableList returns the rows for one table ID whose team passes a predicate, by
 * default ordered by page index.
 */
using UnityEngine;
using System.Collections.Generic;

public class WvWWeaponSkillTableData : MasterData<WvWWeaponSkillTableElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        elements = new WvWWeaponSkillTableElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            // Each record is read at its own seek position. The fields are read in this order:
            // three bytes, then six ints, and the order must match the file layout.
            dis.seekElementAt(i);

            elements[i] = new WvWWeaponSkillTableElement();
            elements[i].skillTableID = dis.readByte();
            elements[i].teamID = dis.readByte();
            elements[i].pageIdx = dis.readByte();

            // Every element gets exactly six skill IDs.
            elements[i].skillIDList = new List<int>();

            elements[i].skillIDList.Add(dis.readInt());
            elements[i].skillIDList.Add(dis.readInt());
            elements[i].skillIDList.Add(dis.readInt());
            elements[i].skillIDList.Add(dis.readInt());
            elements[i].skillIDList.Add(dis.readInt());
            elements[i].skillIDList.Add(dis.readInt());
        }
    }

    public List<WvWWeaponSkillTableElement> FindTableList(int skillTableID, System.Predicate<int> match, bool isSort = true)
    {
        List<WvWWeaponSkillTableElement> table = null;

        this.FindList(
                (List<WvWWeaponSkillTableElement> hitList) =>
                {
                    table = hitList;
                },
                (WvWWeaponSkillTableElement check) =>
                {
                    // match is always called, so it must not be null.
                    return check.skillTableID == skillTableID && match(check.teamID);
                }
            );

        if (isSort)
        {
            table.Sort((WvWWeaponSkillTableElement a, WvWWeaponSkillTableElement b) =>
            {
                // The bytes are promoted to int, so the difference stays within -255..255 and
                // sorts ascending by pageIdx; with isSort false the rows stay in the order
                // FindList returned them.
                return a.pageIdx - b.pageIdx;
            });
        }

        return table;
    }
}

public class WvWWeaponSkillTableElement
{
    /// <summary>
    /// The byte fields hold 0-255 as read from single bytes of the stream.
    /// </summary>
    public byte skillTableID;

    public byte teamID;

    public byte pageIdx;

    public List<int> skillIDList;
}

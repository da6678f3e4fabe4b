/*
 * Builds per-monster drop lists from a binary table whose records each pair a monster number with
 * one item number. Create groups records by monster, then makes one element per group. Find
 * searches those elements linearly and returns null when nothing is loaded or nothing matches.
 */
using System;
using System.Collections.Generic;

public class MonsterDropData : MasterData<MonsterDropElement>
{
    private MonsterData m_monster_data;

    public MonsterDropData()
    {
    }

    public MonsterData monster_data
    {
        set { this.m_monster_data = value; }
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        // Records that share a monster number merge, and a repeated item is kept once: (5,100),
        // (5,100), (5,200), (7,100) give 5 → [100, 200] and 7 → [100].
        CompactDictionary<int, List<int>> compactDictionary = new CompactDictionary<int, List<int>>();
        int i = 0;
        while (i < element_count)
        {
            dis.seekElementAt(i);
            int key = dis.readInt();
            // The two bytes between the monster and item numbers are read only to step over them.
            dis.readByte();
            dis.readByte();
            int item = dis.readInt();
            if (!compactDictionary.ContainsKey(key))
            {
                compactDictionary.Add(key, new List<int>());
            }
            if (!compactDictionary[key].Contains(item))
            {
                compactDictionary[key].Add(item);
            }
            i++;
        }
        MonsterDropElement[] array = this.elements = new MonsterDropElement[compactDictionary.Keys.Count];
        int j = 0;
        foreach (KeyValuePair<int, List<int>> current in compactDictionary)
        {
            MonsterDropElement monsterDropElement = array[j] = new MonsterDropElement();
            monsterDropElement.monsterNo = current.Key;
            monsterDropElement.itemList = current.Value;
            j++;
        }
    }

    public MonsterDropElement Find(int monster_no)
    {
        if (this.elements == null)
        {
            return null;
        }
        int num = Array.FindIndex<MonsterDropElement>(this.elements, (MonsterDropElement ele) => ele.monsterNo == monster_no);
        if (num < 0)
        {
            return null;
        }
        return this.elements[num];
    }
}

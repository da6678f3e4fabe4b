/*
 * Pairs a monster number with the item numbers it drops.
 */
using System.Collections.Generic;

public class MonsterDropElement
{
    public int monsterNo;
    public List<int> itemList;
}

/*
 * Loads per-level caps for astra stock experience. It answers whether an amount has reached the
 * cap and what percentage of the cap is filled. Both queries use the first row whose item_level
 * matches.
 */
using Avabel;
using System;
using UnityEngine;

public class ItemAstraStockExpData : MasterData<ItemAstraStockExpElement>
{
    public ItemAstraStockExpData() : base() { }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
		ItemAstraStockExpElement[] elms;
        elements = elms = new ItemAstraStockExpElement[element_count];
        
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            ItemAstraStockExpElement elm = elms[i] = new ItemAstraStockExpElement();
            elm.item_level = dis.readInt();
            elm.exp_max = dis.readInt();
        }
    }

    public bool IsExpMax(int item_level, int exp)
    {
        ItemAstraStockExpElement[] elms = elements;
        if (elms == null) { return false; }
        int elmIndex = Array.FindIndex(elms, (ItemAstraStockExpElement element) => { return element.item_level == item_level; });
        if (elmIndex < 0) { return false; }
        // Reaching the cap counts as full, so exp equal to exp_max returns true.
        return (elms[elmIndex].exp_max <= exp);
    }

    public ItemAstraStockExpElement Find(int item_level)
    {
        ItemAstraStockExpElement[] elms = elements;
        if (elms == null) { return null; }
        int elmIndex = Array.FindIndex(elms, (ItemAstraStockExpElement element) => { return element.item_level == item_level; });
        if (elmIndex >= 0)
        {
            return elms[elmIndex];
        }
        return null;
    }

    public int GetStockExpPercent(int item_level, int exp)
    {
        ItemAstraStockExpElement elm = Find(item_level);
        if (elm == null) { return 0; }
        // Amounts above the cap give 100; otherwise the ratio is floored, so exp 37 with exp_max
        // 50 gives 74, and exp equal to exp_max gives 100.
        if (exp > elm.exp_max) { return 100; }
        return Mathf.FloorToInt(((float)exp) / elm.exp_max * 100);
    }
}

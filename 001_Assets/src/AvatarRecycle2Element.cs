/*
 * Plain row holding a recycle entry's id, base item, material categories, cost and created item.
 */
using UnityEngine;
using Avabel;

public class AvatarRecycle2Element{
    public int id;
    public int base_item;
    public byte material_category;
    public byte material_sub_category;
    public short cost_amount;
    public int create_item;
}

/*
 * Holds one room recipe category record: id, name, key item, housing level, optional date window
 * and category.
 */
using System;

public class MyRoomRecipeCategoryElement
{
    public int id;

    public string name;

    public int key_item;

    public int need_housing_level;

    public DateTime? start_date;

    public DateTime? end_date;

    public CATEGORY category;

    public enum CATEGORY
    {
        MATERIAL,
        GOLD,
        KAKUNIN_ZAIRYO,
        NOUHIN,
    }
}

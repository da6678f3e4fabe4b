/*
 * Shop category record: name, required housing level and optional start and end dates.
 */
using System;

public class MyRoomShopItemCategoryElement
{
    public int id;

    public string name;

    public int need_housing_level;

    public DateTime? start_date;

    public DateTime? end_date;
}

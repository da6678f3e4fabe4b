/*
 * Loads the room recipe category table from a versioned binary stream and replaces names with
 * localized text outside Japanese. It answers lookups by id and filtered queries for the
 * categories usable now. Create fills the base class's elements array, which the read-only
 * elements property exposes. Find and FindAll read that array and return null or an empty array
 * while it is unfilled.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MyRoomRecipeCategoryData : MasterData<MyRoomRecipeCategoryElement>
{
    public new MyRoomRecipeCategoryElement[] elements
    {
        get { return base.elements; }
    }

    /// <summary>
    /// Each record is read after seekElementAt(i) in a fixed order: id, name, key item, needed
    /// housing level, start date, end date and, from version 1, a category byte.
    /// </summary>
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = base.elements = new MyRoomRecipeCategoryElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomRecipeCategoryElement();

            element.id = dis.readInt();
            element.name = dis.readUtf8Len1();
            element.key_item = dis.readInt();

            element.need_housing_level = dis.readInt();
            DateTime date_time = DateTime.Now;
            String date_str = dis.readUtf8Len1();
            // Dates are yyyyMMdd strings parsed to midnight of that day. An empty or unparsable
            // string leaves the date null, which FindAll treats as no limit, and passes the string
            // to DebugUtility.Break.
            if (!String.IsNullOrEmpty(date_str) && DateTime.TryParseExact(date_str, "yyyyMMdd", null, DateTimeStyles.None, out date_time))
            {
                element.start_date = date_time;
            }
            else
            {
                DebugUtility.Break("日時に変換できないデータが指定されている。:" + date_str, false);
            }
            date_str = dis.readUtf8Len1();
            if (!String.IsNullOrEmpty(date_str) && DateTime.TryParseExact(date_str, "yyyyMMdd", null, DateTimeStyles.None, out date_time))
            {
                element.end_date = date_time;
            }
            else
            {
                DebugUtility.Break("日時に変換できないデータが指定されている。:" + date_str, false);
            }

            // Version 0 data keeps the default category, MATERIAL.
            if (1 <= version)
            {
                element.category = (MyRoomRecipeCategoryElement.CATEGORY)dis.readByte();
            }
        }

        if (LanguageType.Japanese != StringTable.languageType)
        {
            for (var i = 0; i < element_count; i++)
            {
                var element = target_array[i];
                string item_value;
                // The id padded to nine digits is tried first, so id 12 looks up
                // MyRoomRecipeCategory000000012_1 and then MyRoomRecipeCategory12_1. Without
                // either key, the name from the file stays.
                if (StringTable.XlsDataDictionary.TryGetValue("MyRoomRecipeCategory" + string.Format("{0:000000000}", element.id) + "_1", out item_value))
                {
                    element.name = item_value;
                }
                else if (StringTable.XlsDataDictionary.TryGetValue("MyRoomRecipeCategory" + element.id + "_1", out item_value))
                {
                    element.name = item_value;
                }
            }
        }
    }

    /// <summary>
    /// 検索
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>レシピカテゴリー</returns>
    public MyRoomRecipeCategoryElement Find(int id)
    {
        var roomRecipeTypeCategories = base.elements;
        if (null == roomRecipeTypeCategories)
        {
            return null;
        }
        var index = Array.FindIndex(roomRecipeTypeCategories, (element) => (element.id == id));
        if (0 <= index)
        {
            return roomRecipeTypeCategories[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 現在使用可能なレシピカテゴリーリストを取得
    /// </summary>
    /// <param name="housing_level">ハウジングレベル</param>
    /// <param name="now_time">現在時刻</param>
    /// <param name="items">アイテムリスト</param>
    /// <param name="category">カテゴリー</param>
    /// <returns>レシピカテゴリーリスト</returns>
    public MyRoomRecipeCategoryElement[] FindAll(int housing_level, DateTime now_time, int[] items, MyRoomRecipeCategoryElement.CATEGORY category)
    {
        var roomRecipeTypeCategories = base.elements;
        if (null == roomRecipeTypeCategories)
        {
            return new MyRoomRecipeCategoryElement[]{};
        }

        // A category is kept only if every test passes: the housing level is high enough, now is
        // not before the start date or after the end date, the key item is in items unless
        // key_item is 0, and the category matches the one asked for.
        MyRoomRecipeCategoryElement[] array = Array.FindAll(roomRecipeTypeCategories, (element) =>
        {
            if (element.need_housing_level > housing_level)
            {
                return false;
            }
            if (element.start_date.HasValue && element.start_date > now_time)
            {
                return false;
            }
            // The end date is midnight, so a category drops out from the start of its end day. For
            // example, at level 3 a category needing level 2 passes the first test but fails here
            // once its end day has begun.
            if (element.end_date.HasValue && element.end_date < now_time)
            {
                return false;
            }
            if (element.key_item != 0)
            {
                var index = Array.FindIndex(items, (item) => (item == element.key_item));
                if (index < 0)
                {
                    return false;
                }
            }
            if (element.category != category)
            {
                return false;
            }

            return true;
        });

        if (null == array)
        {
            array = new MyRoomRecipeCategoryElement[]{};
        }

        return array;
    }
}

/*
 * Loads the room shop item category table from a binary stream and replaces names with localized
 * text outside Japanese. It offers lookup by id plus a filter by housing level and date window.
 * Create fills the inherited elements array, which Find and FindAll then read; before that they
 * return null or an empty array.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MyRoomShopItemCategoryData : MasterData<MyRoomShopItemCategoryElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomShopItemCategoryElement[element_count];

        // Records are read after seekElementAt(i) in the order id, name, needed housing level,
        // start date, end date. There is no key item or category here, and version is not
        // consulted.
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomShopItemCategoryElement();

            element.id = dis.readInt();
            element.name = dis.readUtf8Len1();

            element.need_housing_level = dis.readInt();
            DateTime date_time = DateTime.Now;
            String date_str = dis.readUtf8Len1();
            // A yyyyMMdd string becomes midnight of that day. Empty or unparsable text leaves the
            // date null, meaning no limit in FindAll, and is passed to DebugUtility.Break.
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
        }

        if (LanguageType.Japanese != StringTable.languageType)
        {
            for (var i = 0; i < element_count; i++)
            {
                var element = target_array[i];
                string item_value;
                // The nine-digit padded key is tried first, so id 5 gives
                // MyRoomShopItemCategory000000005_1, then the unpadded key. If both are absent,
                // the name from the file is kept.
                if (StringTable.XlsDataDictionary.TryGetValue("MyRoomShopItemCategory" + string.Format("{0:000000000}", element.id) + "_1", out item_value))
                {
                    element.name = item_value;
                }
                else if (StringTable.XlsDataDictionary.TryGetValue("MyRoomShopItemCategory" + element.id + "_1", out item_value))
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
    /// <returns>ショップ品カテゴリー</returns>
    public MyRoomShopItemCategoryElement Find(int id)
    {
        var shop_item_categories = this.elements;
        if (null == shop_item_categories)
        {
            return null;
        }
        var index = Array.FindIndex(shop_item_categories, (element) => (element.id == id));
        if (0 <= index)
        {
            return shop_item_categories[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// ショップ品カテゴリーリストを取得
    /// </summary>
    /// <param name="housing_level">ハウジングレベル</param>
    /// <param name="now_time">現在時刻</param>
    /// <returns>ショップ品カテゴリーリスト</returns>
    public MyRoomShopItemCategoryElement[] FindAll(int housing_level, DateTime now_time)
    {
        var shop_item_categories = this.elements;
        if (null == shop_item_categories)
        {
            return new MyRoomShopItemCategoryElement[]{};
        }

        // A category is kept when the housing level meets need_housing_level and now_time lies
        // inside whichever date limits are set. At level 4, a category needing 5 is dropped. A
        // category whose end date is today drops out once today has begun, since end dates are
        // midnight.
        MyRoomShopItemCategoryElement[] array = Array.FindAll(shop_item_categories, (element) =>
        {
            if (element.need_housing_level > housing_level)
            {
                return false;
            }
            if (element.start_date.HasValue && element.start_date > now_time)
            {
                return false;
            }
            if (element.end_date.HasValue && element.end_date < now_time)
            {
                return false;
            }

            return true;
        });

        if (null == array)
        {
            array = new MyRoomShopItemCategoryElement[]{};
        }

        return array;
    }
}

/*
 * Loads room background records with an optional date window and answers queries by field number
 * or by time. Create parses each date string into a nullable start or end. FindAll keeps records
 * whose window contains the given time, and GetACShopProductID returns the product id of the first
 * record for a field.
 */
using UnityEngine;
using System;

public class MyRoomModelRoomData : MasterData<MyRoomModelRoomElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomModelRoomElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomModelRoomElement();

            element.field_no = dis.readInt();
            element.acshop_product_id = dis.readInt();
            var date_str = dis.readUtf8Len1();
            // An empty string leaves the start unset, which FindAll treats as no lower bound; a
            // string that fails to parse also leaves it unset after raising the debug break.
            if (!string.IsNullOrEmpty(date_str))
            {
                // The DateTime.Now seed is overwritten by TryParse either way.
                DateTime date_time = DateTime.Now;
                if (DateTime.TryParse(date_str, out date_time))
                {
                    element.start_date_time = date_time;
                }
                else
                {
                    DebugUtility.Break("日時に変換できないデータが指定されている。:" + date_str, false);
                }
            }
            date_str = dis.readUtf8Len1();
            if (!string.IsNullOrEmpty(date_str))
            {
                DateTime date_time = DateTime.Now;
                if (DateTime.TryParse(date_str, out date_time))
                {
                    element.end_date_time = date_time;
                }
                else
                {
                    DebugUtility.Break("日時に変換できないデータが指定されている。:" + date_str, false);
                }
            }
        }
    }

    /// <summary>
    /// 部屋背景のACショップ商品IDを取得
    /// </summary>
    /// <param name="field_no">フィールド番号</param>
    /// <returns>部屋背景のACショップ商品ID</returns>
    public int GetACShopProductID(int field_no)
    {
        if (null == this.elements)
        {
            return 0;
        }

        foreach (var element in this.elements)
        {
            if (element.field_no == field_no)
            {
                return element.acshop_product_id;
            }
        }

        // A missing field and a record whose product id is 0 both return 0.
        return 0;
    }

    /// <summary>
    /// 全て取得
    /// </summary>
    /// <param name="now_time">現在時刻</param>
    /// <returns>部屋背景情報リスト</returns>
    public MyRoomModelRoomElement[] FindAll(DateTime now_time)
    {
        if (null == this.elements)
        {
            return new MyRoomModelRoomElement[]{};
        }

        return Array.FindAll(this.elements, (element) =>
        {
            // Both bounds are inclusive: with start 10:00 and end 12:00, a time of 12:00 is kept
            // and 12:01 is dropped.
            if (element.start_date_time.HasValue && element.start_date_time > now_time)
            {
                return false;
            }
            if (element.end_date_time.HasValue && element.end_date_time < now_time)
            {
                return false;
            }

            return true;
        });
    }
}

/*
 * Loads object limits per room type and level and returns the first record matching both keys.
 * GetObjCountMax returns the whole element, or null when nothing is loaded or nothing matches, so
 * callers read obj_count_max from it.
 */
using UnityEngine;
using System;

public class MyRoomHousingStatusData : MasterData<MyRoomHousingStatusElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomHousingStatusElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomHousingStatusElement();

            // Each record is read as three ints in this order: room type, level, maximum object
            // count.
            element.room_type = dis.readInt();
            element.level = dis.readInt();
            element.obj_count_max = dis.readInt();
        }
    }

    /// <summary>
    /// 家具などのオブジェクトの最大数を取得
    /// </summary>
    /// <param name="room_type">部屋種別</param>
    /// <param name="level">レベル</param>
    /// <returns>家具などのオブジェクトの最大数</returns>
    public MyRoomHousingStatusElement GetObjCountMax(int room_type, int level)
    {
        if (null == this.elements)
        {
            return null;
        }

        var index = Array.FindIndex(this.elements, (element) => (element.room_type == room_type) && (element.level == level));
        if (0 <= index)
        {
            return this.elements[index];
        }
        else
        {
            return null;
        }
    }
}

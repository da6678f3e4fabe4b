/*
 * Loads the housing level table, reading more fields per record as the file version rises, and
 * looks up the friend count for a level.
 */
using UnityEngine;
using System;

public class MyRoomLevelUpTableData : MasterData<MyRoomLevelUpTableElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomLevelUpTableElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomLevelUpTableElement();

            element.level = dis.readInt();  // レベル
            element.exp = dis.readInt();  // 経験値
            // Version 0 files hold only level and exp; version 1 adds the recipe slot count and
            // version 2 the friend count. Fields that are not read keep the element's initial
            // value.
            if (1 <= version)
            {
                element.create_slot_count = dis.readInt();  // レシピ欄の数
            }
            if (2 <= version)
            {
                element.friend_count = dis.readInt();  // 交流相手数
            }
        }
    }

    /// <summary>
    /// 交流相手数を取得
    /// </summary>
    /// <param name="level">レベル</param>
    /// <returns>交流相手数</returns>
    public int GetFriendCount(int level)
    {
        // Starts at 0 so an unloaded table or an unknown level yields 0.
        int friend_count = 0;

        if (null == this.elements)
        {
            return friend_count;
        }

        var index = Array.FindIndex(this.elements, (element) => (element.level == level));
        if (0 <= index)
        {
            friend_count = this.elements[index].friend_count;
        }

        return friend_count;
    }
}

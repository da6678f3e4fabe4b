/*
 * Loads room size records with grid layout and preview ids and finds one by id. Create reads later
 * fields only for newer file versions. Find returns the first record with the id, or null.
 */
using UnityEngine;
using System;

public class MyRoomSizeData : MasterData<MyRoomSizeElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomSizeElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomSizeElement();

            element.id = dis.readInt();
            // Field order is id, suffix, grid counts along x and y, grid cell size, then the first
            // grid cell's position.
            element.suffix = dis.readUtf8Len1();
            element.grid_count_x = dis.readInt();
            element.grid_count_y = dis.readInt();
            element.grid_size = dis.readFloat();
            element.first_grid_position.x = dis.readFloat();
            element.first_grid_position.y = dis.readFloat();
            element.first_grid_position.z = dis.readFloat();

            // Version 1 adds the replace target and string, and version 2 adds the ceiling, wall
            // and floor preview ids; older files leave these at their initial values.
            if (1 <= version)
            {
                element.replace_target = dis.readUtf8Len1();
                element.replace_string = dis.readUtf8Len1();
            }

            if (2 <= version)
            {
                element.ceiling_preview_id = dis.readInt();
                element.wall_preview_id = dis.readInt();
                element.floor_preview_id = dis.readInt();
            }
        }
    }

    /// <summary>
    /// データを検索
    /// </summary>
    /// <param name="id">ＩＤ</param>
    /// <returns>データ。見つからなければnullを返す</returns>
    public MyRoomSizeElement Find(int id)
    {
        if (null == this.elements)
        {
            return null;
        }
        var index = Array.FindIndex(this.elements, (element) => (element.id == id));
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

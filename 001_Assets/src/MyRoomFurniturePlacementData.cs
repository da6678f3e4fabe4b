/*
 * Loads furniture placement records and answers lookups by room size, placement number and
 * category. Both queries scan the loaded array and treat placement_category as a bit mask that
 * matches when it shares any bit with the query.
 */
using UnityEngine;
using System;

public class MyRoomFurniturePlacementData : MasterData<MyRoomFurniturePlacementElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomFurniturePlacementElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomFurniturePlacementElement();

            // Reads follow the record layout in this order: room size, one-byte category,
            // placement number, position, angle, camera position, camera x rotation.
            element.room_size_id = dis.readInt();
            element.placement_category = dis.readByte();
            element.placement_no = dis.readInt();
            element.position.x = dis.readFloat();
            element.position.y = dis.readFloat();
            element.position.z = dis.readFloat();
            element.angle = dis.readFloat();
            element.camera_position.x = dis.readFloat();
            element.camera_position.y = dis.readFloat();
            element.camera_position.z = dis.readFloat();
            element.camera_rotate_x = dis.readFloat();
        }
    }

    public MyRoomFurniturePlacementElement Find(int room_size_id, int placement_no, byte placement_category)
    {
        if (null == this.elements)
        {
            return null;
        }

        // Category matches on any shared bit: a stored 3 with query 2 gives 3 & 2 = 2 and matches,
        // while query 4 gives 0 and does not, so a query of 0 never matches.
        var index = Array.FindIndex(this.elements, (element) => (element.room_size_id == room_size_id) && (element.placement_category & placement_category) > 0 && (element.placement_no == placement_no));
        if (0 <= index)
        {
            return this.elements[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 配置されているオブジェクトの数
    /// </summary>
    /// <param name="room_size_id">部屋サイズ番号</param>
    /// <param name="placement_category">配置カテゴリー</param>
    /// <returns>配置されているオブジェクトの数</returns>
    public int GetNumberPlaced(int room_size_id, byte placement_category)
    {
        if (null == this.elements)
        {
            return 0;
        }

        int num = 0;
        foreach (var element in this.elements)
        {
            // Counts records of the room size with an overlapping category regardless of placement
            // number; returns 0 when nothing is loaded.
            if (element.room_size_id == room_size_id && (element.placement_category & placement_category) > 0)
            {
                num++;
            }
        }

        return num;
    }
}

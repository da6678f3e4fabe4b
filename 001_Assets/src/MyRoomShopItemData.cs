/*
 * Loads shop item records and finds them by id, by item and category, or lists a category. Every
 * lookup scans the loaded array in file order and takes the first match. When nothing is loaded,
 * Find returns null and FindAll returns an empty array.
 */
using UnityEngine;
using System;

public class MyRoomShopItemData : MasterData<MyRoomShopItemElement>
{
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var target_array = this.elements = new MyRoomShopItemElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var element = target_array[i] = new MyRoomShopItemElement();

            element.category = dis.readInt();
            element.item_id = dis.readInt();
            element.purchase_price = dis.readInt();
            // The id is stored only from version 1 on; in version 0 files every element keeps its
            // initial id, so Find(int id) returns the first element whose initial id equals the
            // query.
            if (1 <= version)
            {
                element.id = dis.readInt();
            }
        }
    }

    /// <summary>
    /// 検索
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>ショップ品</returns>
    public MyRoomShopItemElement Find(int id)
    {
        var shop_items = this.elements;
        if (null == shop_items)
        {
            return null;
        }
        var index = Array.FindIndex(shop_items, (element) => (element.id == id));
        if (0 <= index)
        {
            return shop_items[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 検索
    /// </summary>
    /// <param name="item_id">アイテムID</param>
    /// <param name="category_id">ショップ品カテゴリーID</param>
    /// <returns>ショップ品</returns>
    public MyRoomShopItemElement Find(int item_id, int category_id)
    {
        var shop_items = this.elements;
        if (null == shop_items)
        {
            return null;
        }
        // Matches on both item id and category; the same item listed under another category does
        // not match.
        var index = Array.FindIndex(shop_items, (element) => (element.item_id == item_id) && (element.category == category_id));
        if (0 <= index)
        {
            return shop_items[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// ショップ品リストを取得
    /// </summary>
    /// <param name="category">ショップ品カテゴリーID</param>
    /// <returns>ショップ品リスト</returns>
    public MyRoomShopItemElement[] FindAll(int category)
    {
        var shop_items = this.elements;
        if (null == shop_items)
        {
            return new MyRoomShopItemElement[]{};
        }

        // Returns every element of the category in file order, or an empty array when none match.
        return Array.FindAll(shop_items, (element) => element.category == category);
    }
}

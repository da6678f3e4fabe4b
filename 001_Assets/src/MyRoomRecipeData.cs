/*
 * Loads crafting recipe records and answers lookups by id or by category, housing level and held
 * items. FindAll filters by category and level, lets recipes in the delivered list through, and
 * otherwise requires the key item in the given items. Material items are read but not checked
 * there.
 */
using UnityEngine;
using System;

/// <summary>
/// レシピデータ
/// </summary>
public class MyRoomRecipeData : MasterData<MyRoomRecipeElement>
{
    /// <summary>
    /// レシピデータを作る
    /// </summary>
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        // 指定の位置にシークして要素を読み込む
        var target_array = this.elements = new MyRoomRecipeElement[element_count];

        // 要素ごとのデータ
        for (int i = 0; i < element_count; i++)
        {
            // 指定の位置にシーク
            dis.seekElementAt(i);

            // シークした位置から要素を作る
            var element = target_array[i] = new MyRoomRecipeElement();

            element.id = dis.readInt();  // レシピ番号
            element.category = dis.readInt();  // カテゴリー
            element.need_housing_level = dis.readInt();  // 作成に必要なハウジングレベル
            element.key_item.item_id = dis.readInt();
            element.key_item.item_amount = dis.readInt();
            // Always reads kMaxMaterialItemCount id and amount pairs, so material_items must
            // already hold at least that many entries.
            for (int j = 0; j < MyRoomRecipeElement.kMaxMaterialItemCount; j++)
            {
                element.material_items[j].item_id = dis.readInt();  // 素材アイテムNo
                element.material_items[j].item_amount = dis.readInt();  // 素材アイテム数
            }
            element.create_item = dis.readInt();  // 作れるもの/民具No
            // The stored float counts hours, so 1.5 becomes a span of 1 hour 30 minutes.
            element.create_time = TimeSpan.FromHours(dis.readFloat());  // 作成にかかる時間
            element.cost = dis.readInt();  // 作成に必要なギル
            element.exp = dis.readInt();  // 増える経験値
        }
    }

    /// <summary>
    /// レシピを取得
    /// </summary>
    /// <param name="id">レシピID</param>
    /// <returns>レシピ。見つからなければnull</returns>
    public MyRoomRecipeElement Find(int id)
    {
        var roomRecipes = this.elements;
        if (null == roomRecipes)
        {
            return null;
        }
        var index = Array.FindIndex(roomRecipes, (element) => (element.id == id));
        if (0 <= index)
        {
            return roomRecipes[index];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// レシピを取得
    /// </summary>
    /// <returns>レシピ</returns>
    public MyRoomRecipeElement[] FindAll(int category, int level, MyRoomRecipeElement.MaterialInfo[] items, int[] delivery_recipes)
    {
        var roomRecipes = this.elements;
        if (null == roomRecipes)
        {
            // Returns null when nothing is loaded, while a loaded table with no match gives an
            // empty array.
            return null;
        }

        return Array.FindAll(roomRecipes, (element) =>
        {
            // カテゴリーが一致
            if (element.category != category)
            {
                return false;
            }
            // ハウスレベルをチェック
            if (element.need_housing_level > level)
            {
                return false;
            }

            // デリバリーで受け取ったレシピか
            if (Array.FindIndex(delivery_recipes, (delivery_recipe) => (element.id == delivery_recipe)) >= 0)
            {
                return true;
            }

            // キーアイテムをチェック
            if (element.key_item.item_id != 0 && element.key_item.item_amount >= 1)
            {
                var index = Array.FindIndex(items, (item) => (item.item_id == element.key_item.item_id) && item.item_amount >= element.key_item.item_amount);
                if (index < 0)
                {
                    return false;
                }
            }

            return true;
        } );
    }
}

/*
 * Holds one crafting recipe record: a key item, four material slots, the produced item id, time,
 * gil cost and experience. The constructor fills each material slot with an empty MaterialInfo, so
 * material_item_count can read every slot. That property counts only filled slots.
 * create_item_name resolves the produced item's Japanese name through the global item data.
 */
using UnityEngine;
using System;

/// <summary>
/// データレコード
/// </summary>
public class MyRoomRecipeElement
{
    public class MaterialInfo
    {
        public int item_id;
        public int item_amount;

        public MaterialInfo()
        {
        }

        public MaterialInfo(int item_id, int item_amount)
        {
            this.item_id = item_id;
            this.item_amount = item_amount;
        }
    }

    /// <summary>
    /// 素材の最大数
    /// </summary>
    public const int kMaxMaterialItemCount = 4;

    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// カテゴリー
    /// </summary>
    public int category;

    /// <summary>
    /// 作成に必要なハウジングレベル
    /// </summary>
    public int need_housing_level;

    /// <summary>
    /// キーアイテム
    /// </summary>
    public MaterialInfo key_item = new MaterialInfo();

    /// <summary>
    /// 素材アイテムNo
    /// </summary>
    public MaterialInfo[] material_items = new MaterialInfo[kMaxMaterialItemCount];

    /// <summary>
    /// 作れるもの/民具No
    /// </summary>
    public int create_item;

    /// <summary>
    /// 作成にかかる時間
    /// </summary>
    public TimeSpan create_time;

    /// <summary>
    /// 作成に必要なギル
    /// </summary>
    public int cost;

    /// <summary>
    /// 経験値
    /// </summary>
    public int exp;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MyRoomRecipeElement()
    {
        // Each slot needs an object here, because material_item_count dereferences every entry
        // without a null check.
        for (int i = 0; i < kMaxMaterialItemCount; i++)
        {
            material_items[i] = new MaterialInfo();
        }
    }

    /// <summary>
    /// 素材アイテム数
    /// </summary>
    public int material_item_count
    {
        get
        {
            int count = 0;
            foreach (var material_item in this.material_items)
            {
                // A slot counts only when both values are above zero; for example, item 12 with
                // amount 0 is skipped, so empty default slots add nothing.
                if (material_item.item_id > 0 && material_item.item_amount > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// 作るアイテムの名前
    /// </summary>
    public string create_item_name
    {
        get
        {
            string name = string.Empty;
            var element = GlobalResources.instance.itemData.find(this.create_item);
            // An id not found in the item data leaves the name as an empty string rather than
            // null.
            if (null != element)
            {
                name = element.jpName;
            }
            return name;
        }
    }
}

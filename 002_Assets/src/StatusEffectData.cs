/*
 * Tracks active buffs and debuffs as entries keyed by texture name plus id, and announces each
 * entry that appears or disappears through two UnityEvents carrying that name and id. Add creates
 * an entry and fires the add event only when no entry with the same pair exists. Delete, Clear,
 * OnRevive and the per-frame Update remove entries and fire the remove event for each one. Update
 * must be called every frame for timed entries to expire.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StatusEffectData
{
    public class UpdateEvent : UnityEvent<string, int> { }

    class Element
    {
        public string texName;                      // テクスチャ名
        public int id;                              // 種別
        public float endTime;                       // 有効時間
        /// <summary>
        /// When true, OnRevive removes this entry.
        /// </summary>
        public bool reviveReset;
    }

    // ステータスアイコン追加でのイベント
    private UpdateEvent _onAddStatusEffect = new UpdateEvent();

    // ステータスアイコン削除でのイベント
    private UpdateEvent _onRemoveStatusEffect = new UpdateEvent();

    /// <summary> バフ・デバフ情報 </summary>
    List<Element> list = new List<Element>();



    public virtual UpdateEvent onAddStatusEffect
    {
        get { return this._onAddStatusEffect; }
    }

    public virtual UpdateEvent onRemoveStatusEffect
    {
        get { return this._onRemoveStatusEffect; }
    }

    // 毎フレーム呼ばれる
    public void Update()
    {
        list.RemoveAll
        (
            (Element element) =>
            {
                // An end time of 0 marks an entry with no time limit, so only timed entries past
                // their end are dropped; e.g. added at time 10 with dispTime 5, it ends at 15 and
                // is removed on the first frame after 15.
                if (element.endTime > 0f && element.endTime < Time.time)
                {
                    onRemoveStatusEffect.Invoke(element.texName, element.id);
                    return true;
                }
                return false;
            }
        );
    }

    /// <summary> 蘇生で消えるものをクリアする </summary>
    public void OnRevive()
    {
        list.RemoveAll
        (
            (Element element) =>
            {
                if (element.reviveReset)
                {
                    onRemoveStatusEffect.Invoke(element.texName, element.id);
                    return true;
                }
                return false;
            }
        );
    }

    public void Add(string texName, int id = 0, bool reviveReset = false, float dispTime = 0f)
    {
        if (string.IsNullOrEmpty(texName))
        {
            return;
        }

        Element element = list.Find(
            (Element search) =>
            {
                // Both the id and the texture name must match, so one texture can be listed
                // several times under different ids.
                return (search.id == id && search.texName == texName);
            }
        );
        // If the pair is already listed, nothing changes: the old end time stays and no event
        // fires.
        if (element == null)
        {
            element = new Element();
            element.texName = texName;
            element.id = id;
            element.endTime = (dispTime > 0f) ? Time.time + dispTime : 0f;
            element.reviveReset = reviveReset;

            list.Add(element);

            onAddStatusEffect.Invoke(element.texName, element.id);
        }
    }

    public void Delete(string texName, int id = 0)
    {
        if (string.IsNullOrEmpty(texName))
        {
            return;
        }

        Element element = list.Find(
            (Element search) =>
            {
                return (search.id == id && search.texName == texName);
            }
        );
        if (element != null)
        {
            list.Remove(element);
            onRemoveStatusEffect.Invoke(element.texName, element.id);
        }
    }

    /// <summary> クリア </summary>
    public void Clear()
    {
        list.RemoveAll
        (
            (Element element) =>
            {
                // Every entry is removed, each raising its own remove event.
                onRemoveStatusEffect.Invoke(element.texName, element.id);
                return true;
            }
        );
    }
}

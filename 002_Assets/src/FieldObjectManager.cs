/*
 * Builds and maintains the field objects placed on a map. ResetFieldObjects runs as a coroutine:
 * it deletes the current objects and fetches the clear state of each quest not yet cached. It then
 * splits placement entries into objects loaded visibly at once and conditional ones loaded hidden
 * into mightObjectList. Update is called per frame; it removes visible objects past their end time
 * and promotes conditional ones whose conditions are met, firing onAdd. SetQuestState updates the
 * shared quest cache and drops conditional entries the new state rejects.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FieldObjectManager
{
    /// <summary>
    /// Event type that carries the controller that just became visible, so listeners get each
    /// object as it enters fieldObjectList.
    /// </summary>
    public class UpdateEvent : UnityEvent<FieldObjectController>
    {
    }

    /// <summary>
    /// Objects currently shown on the field; an entry is deleted and removed when its element's end
    /// time passes or the map is reset.
    /// </summary>
    private List<FieldObjectController> fieldObjectList = new List<FieldObjectController>();
    /// <summary>
    /// Quest id to cleared flag, filled by the server checks in ResetFieldObjects and by
    /// SetQuestState; it survives resets until ClearQuestCache, so known quests skip the server
    /// check.
    /// </summary>
    private CompactDictionary<int, bool> m_quest_clear_states = new CompactDictionary<int, bool>();
    FieldObjectAppearConditionsController[] m_might_objects = new FieldObjectAppearConditionsController[0];
    /// <summary>
    /// Conditional objects loaded hidden; Update moves them to fieldObjectList once their
    /// conditions are met, and time or quest state can remove them.
    /// </summary>
    List<FieldObjectAppearConditionsController> mightObjectList = new List<FieldObjectAppearConditionsController>();

    UpdateEvent _onAdd = new UpdateEvent();

    /// <summary>
    /// Raised once for each controller that becomes visible, whether it comes from a direct load in
    /// ArrangementObject or a promotion in Update.
    /// </summary>
    public virtual UpdateEvent onAdd { get { return _onAdd; } }

    public FieldObjectManager()
    {
    }

    /// <summary>
    /// Makes the next ResetFieldObjects query every quest again instead of reusing cached states.
    /// </summary>
    public void ClearQuestCache()
    {
        m_quest_clear_states.Clear();
    }

    /// <summary>
    /// Null entries and conditional entries whose hidden load has not yet produced a controller are
    /// skipped, and then both lists are emptied.
    /// </summary>
    void ClearObjectData()
    {
        for (int i = 0; i < fieldObjectList.Count; i++)
        {
            if (fieldObjectList[i] != null)
            {
                fieldObjectList[i].Delete();
            }
        }
        for (int i = 0; i < mightObjectList.Count; i++)
        {
            if (mightObjectList[i] != null && mightObjectList[i].controller != null)
            {
                mightObjectList[i].controller.Delete();
            }
        }
        fieldObjectList.Clear();
        mightObjectList.Clear();
    }

    public IEnumerator ResetFieldObjects(int map_no)
    {
        ClearObjectData();

        // Placement is looked up for the map at the current server time.
        FieldObjectData.PlacementData placement_data = GlobalResources.instance.fieldObjectData.FindAll(map_no, SceneManager.serverTimeManager.SeverTime);
        foreach (int quest_id in placement_data.quest_ids)
        {
            if (m_quest_clear_states.ContainsKey(quest_id))
            {
                continue;
            }
            // Each check is awaited, so its callback has stored the result before the placement
            // split below reads the cache; a result of 16 is stored as cleared, and any other
            // result as not cleared.
            yield return CommonApi.QuestClearCheckStart((check_result) =>
            {
                m_quest_clear_states.Add(quest_id, (check_result == 16));
            }, quest_id);
        }

        List<FieldObjectElement> fieldObjectElementList = new List<FieldObjectElement>();
        foreach (FieldObjectElement fieldObject in placement_data.placement_elements)
        {
            // Entries with quest id 0 have no quest condition and go straight to direct placement.
            if (fieldObject.quest_id != 0)
            {
                bool is_cleard = m_quest_clear_states[fieldObject.quest_id];

                bool? quest_condition = fieldObject.IsClearQuestStateCondition(fieldObject.quest_id, is_cleard);
                // If the quest condition does not hold now, the entry becomes conditional; when
                // SetQuestState returns false it is dropped instead of tracked.
                if (!quest_condition.Value)
                {
                    FieldObjectAppearConditionsController might_condition = new FieldObjectAppearConditionsController();
                    might_condition.element = fieldObject;

                    if (!might_condition.SetQuestState(fieldObject.quest_id, is_cleard))
                    {
                        continue;
                    }
                    mightObjectList.Add(might_condition);
                    continue;
                }
            }
            fieldObjectElementList.Add(fieldObject);
        }
        // might_elements are always tracked as conditional, filtered by quest state only when they
        // carry a quest id.
        foreach (FieldObjectElement fieldObject in placement_data.might_elements)
        {
            FieldObjectAppearConditionsController might_condition = new FieldObjectAppearConditionsController();
            might_condition.element = fieldObject;

            if (fieldObject.quest_id != 0)
            {
                bool is_cleard = m_quest_clear_states[fieldObject.quest_id];
                if (!might_condition.SetQuestState(fieldObject.quest_id, is_cleard))
                {
                    continue;
                }
            }
            mightObjectList.Add(might_condition);
        }

        // Every load is started before any is awaited, so they run concurrently; the last loop
        // then waits for each in turn.
        List<Coroutine> corolist = new List<Coroutine>();

        foreach (FieldObjectElement target in fieldObjectElementList)
        {
            corolist.Add(ArrangementObject(target));
        }

        // Hidden loads set each entry's controller when they finish, and until then Update and
        // ClearObjectData see it as null and skip it.
        for (int i = mightObjectList.Count - 1; i >= 0; --i)
        {
            FieldObjectAppearConditionsController target = mightObjectList[i];
            corolist.Add(ArrangementHideObject(target));
        }

        for (int coroIdx = 0; coroIdx < corolist.Count; ++coroIdx)
        {
            yield return corolist[coroIdx];
        }
    }

    public void Update()
    {
        // Iterates backwards so that RemoveAt does not shift entries still to be visited.
        for (int i = fieldObjectList.Count - 1; i >= 0; --i)
        {
            if (fieldObjectList[i].element.IsPastEndTime(SceneManager.serverTimeManager.SeverTime))
            {
                fieldObjectList[i].Delete();
                fieldObjectList.RemoveAt(i);
            }
        }

        for (int i = mightObjectList.Count - 1; i >= 0; i--)
        {
            // A false result deletes the entry and its controller; a true result promotes it only
            // once conditions are clear and the hidden load has finished, and otherwise it waits
            // for a later frame.
            if (mightObjectList[i].SetNowTime(SceneManager.serverTimeManager.SeverTime))
            {
                if (mightObjectList[i].is_clear_conditions && mightObjectList[i].controller != null)
                {
                    FieldObjectController controller = mightObjectList[i].controller;
                    controller.Appear();
                    fieldObjectList.Add(controller);
                    onAdd.Invoke(controller);
                    mightObjectList.RemoveAt(i);
                }
            }
            else
            {
                if (mightObjectList[i].controller != null)
                {
                    mightObjectList[i].controller.Delete();
                }
                mightObjectList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Inserts or overwrites the cached state, then rechecks each conditional entry; rejected
    /// entries are deleted, and accepted ones are left for Update to promote.
    /// </summary>
    public void SetQuestState(int quest_id, bool is_cleard)
    {
        if (m_quest_clear_states.ContainsKey(quest_id))
        {
            m_quest_clear_states[quest_id] = is_cleard;
        }
        else
        {
            m_quest_clear_states.Add(quest_id, is_cleard);
        }

        for (int i = mightObjectList.Count - 1; i >= 0; i--)
        {
            if (!mightObjectList[i].SetQuestState(quest_id, is_cleard))
            {
                if (mightObjectList[i].controller != null)
                {
                    mightObjectList[i].controller.Delete();
                }
                mightObjectList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Loads at high priority, with unloading tied to scene load; on success the controller is
    /// created, listed and announced through onAdd, and a null resource places nothing.
    /// </summary>
    UnityEngine.Coroutine ArrangementObject(FieldObjectElement target)
    {
        return AssetBundleManager.LoadResourceStart(
            (result_message, resource) =>
            {
                if (resource != null)
                {
                    FieldObjectController controller = FieldObjectController.Create(resource, target);
                    fieldObjectList.Add(controller);
                    onAdd.Invoke(controller);
                }
            },
            target.resource_path,
            AssetBundleManager.UnloadTiming.SceneLoad,
            AssetBundleManager.LOAD_PRIORITY.HIGH);
    }

    /// <summary>
    /// Uses the default load options and creates the controller hidden, storing it on the
    /// conditional entry so Update can reveal it later.
    /// </summary>
    UnityEngine.Coroutine ArrangementHideObject(FieldObjectAppearConditionsController target)
    {
        return AssetBundleManager.LoadResourceStart(
            (result_message, resource) =>
            {
                if (resource != null)
                {
                    FieldObjectController controller = target.controller = FieldObjectController.Create(resource, target.element);
                    controller.Hide();
                }
            },
            target.element.resource_path
        );
    }
}

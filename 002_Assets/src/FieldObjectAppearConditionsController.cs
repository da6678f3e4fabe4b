/*
 * Tracks whether one field object's definition currently permits it to appear. Setting element
 * resets the time flag and marks the quest flag as met when there is no quest. SetQuestState and
 * SetNowTime then update the flags, and is_clear_conditions combines them. Each of these setters
 * also returns a separate boolean derived from the definition.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FieldObjectAppearConditionsController
{
    FieldObjectAppearConditions m_condition;
    FieldObjectElement m_element;
    FieldObjectController m_controller;

    public FieldObjectAppearConditionsController()
    {
        m_condition = new FieldObjectAppearConditions();
    }

    public FieldObjectElement element
    {
        get { return m_element; }
        set
        {
            m_element = value;
            m_condition.time = false;
            // A quest_id of 0 means there is no quest requirement. The element must be non-null
            // here.
            m_condition.quest_state = (m_element.quest_id == 0);
        }
    }

    public FieldObjectController controller { get { return m_controller; } set { m_controller = value; } }

    public bool is_clear_conditions
    {
        get { return m_condition.is_clear_conditions; }
    }

    public bool SetQuestState(int quest_id, bool is_cleard)
    {
        bool? is_cleared = m_element.IsClearQuestStateCondition(quest_id, is_cleard);
        // A null result means this quest id does not affect the element, so the flag is left
        // unchanged.
        if (is_cleared != null)
        {
            m_condition.quest_state = is_cleared.Value;
            // True when there is no quest, when quest_state is 0 and the quest is not cleared, or
            // when quest_state is 1.
            return (m_element.quest_id == 0 || (m_element.quest_state == 0 && !is_cleard) || m_element.quest_state == 1);
        }
        return true;
    }
    public bool SetNowTime(DateTime now_time)
    {
        m_condition.time = m_element.IsCelarTimeCondition(now_time);
        // Returns false once the element's end time has passed.
        return !m_element.IsPastEndTime(now_time);
    }
}

/// <summary>
/// Holds two appearance flags; is_clear_conditions is true only when both the time flag and the
/// quest flag are true.
/// </summary>
public class FieldObjectAppearConditions
{
    bool m_time;
    bool m_quest_state;

    public bool time { set { m_time = value; } }
    public bool quest_state { get { return m_quest_state; } set { m_quest_state = value; } }
    public bool is_clear_conditions { get { return m_time && m_quest_state; } }
}

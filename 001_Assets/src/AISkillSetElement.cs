/*
 * Holds one AI skill-set row: its set id, the skill it uses, upper and lower HP-percent bounds, a
 * priority, a search angle and a minimum search length; both ids start as empty strings.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class AISkillSetElement
{
    public string ai_skill_set_id;
    public string skill_id;
    public float valid_hp_percent_upper;
    public float valid_hp_percent_lower;
    public float priority;
    public float serch_angle;
    public float serch_length_min;

    public AISkillSetElement() {
        ai_skill_set_id = string.Empty;
        skill_id = string.Empty;
    }
}

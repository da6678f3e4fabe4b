using UnityEngine;
using Condition;

namespace Neptune.Field
{
    /// <summary>
    /// 状態異常ひとつ分の振る舞い
    /// </summary>
    public interface ICondition
    {
        ConditionType conditionType { get; }

        void StartCondition(float time, FieldPlayerController target_controller, string effect_id, string icon_name, ConditionType type, ConditionRestrictType is_not_action_condition, float effect_height = 0f);
        void StartCondition(float time, FieldPlayerController target_controller, string effect_id, string icon_name, ConditionType type, ConditionRestrictType is_not_action_condition, GameObject bind_target, float effect_height, bool is_bind_rotation);
        void UpdateCondition(float delta_time);
        void UpdateRestTime(float restTime);
        bool IsAnyCondition();
        bool IsRestrictAction(ConditionRestrictType type);
        bool IsRestrictSkill(int skillItemNo);
        bool IsAnimationEnable();
        void EndCondition();
        Vector2 AdjustInput(Vector2 input);
    }
}

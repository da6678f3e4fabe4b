/*
 * A petrify variant of EffectIconCondition. After the base setup it calls StopSkill on the target,
 * and it reports animation as disabled while its time remains, which makes
 * FieldPlayerConditionManager.IsAnimationEnable return false.
 */
using UnityEngine;
using Neptune.Field;

namespace Condition
{
    public class PetrifyCondition : EffectIconCondition
    {
		public override void StartCondition( float time, FieldPlayerController target_controller, string effect_id, string icon_name, ConditionType type, ConditionRestrictType is_not_action_condition, GameObject bind_target, float effect_height, bool is_bind_rotation)
		{
			base.StartCondition( time, target_controller, effect_id, icon_name, type, is_not_action_condition, bind_target, effect_height, is_bind_rotation );
			
			target_controller.StopSkill();
		}

		public override bool IsAnimationEnable()
		{
			return !IsAnyCondition();
		}
	}
}

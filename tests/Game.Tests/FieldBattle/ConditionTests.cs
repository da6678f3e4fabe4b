using Condition;
using Neptune.Field;
using UnityEngine;
using Xunit;

namespace Game.Tests.FieldBattle
{
    // Status effects (FieldPlayerConditionManager) restrict the actions their ConditionRestrictType names while time remains.
    public class ConditionTests
    {
        [Fact]
        public void StopRestrictsMovingButNotSkillsUntilItRunsOut()
        {
            var stop = new EffectIconCondition();
            stop.StartCondition(5f, null, string.Empty, string.Empty, ConditionType.Stop,
                ConditionRestrictType.Jump | ConditionRestrictType.Step | ConditionRestrictType.Dash | ConditionRestrictType.Move,
                null, 0f, true);

            Assert.True(stop.IsRestrictAction(ConditionRestrictType.Move));
            Assert.False(stop.IsRestrictAction(ConditionRestrictType.Skill));
            Assert.Equal(Vector2.zero, stop.AdjustInput(new Vector2(1f, 0f)));

            stop.UpdateCondition(6f);

            Assert.False(stop.IsAnyCondition());
            Assert.False(stop.IsRestrictAction(ConditionRestrictType.Move));
            Assert.Equal(new Vector2(1f, 0f), stop.AdjustInput(new Vector2(1f, 0f)));
        }

        [Fact]
        public void AllRestrictsEveryAction()
        {
            var stun = new EffectIconCondition();
            stun.StartCondition(3f, null, string.Empty, string.Empty, ConditionType.Stun, ConditionRestrictType.All, null, 0f, true);

            Assert.True(stun.IsRestrictAction(ConditionRestrictType.Skill));
            Assert.True(stun.IsRestrictAction(ConditionRestrictType.Item));
            Assert.True(stun.IsRestrictAction(ConditionRestrictType.Emotion));
        }
    }
}

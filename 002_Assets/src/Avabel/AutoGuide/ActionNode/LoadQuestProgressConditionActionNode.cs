/*
 * Condition node whose check simply returns the quest progress manager's isCheckNow flag whenever
 * the base class evaluates it.
 */
namespace Avabel.AutoGuide.ActionNode
{
    using UnityEngine;

    public class LoadQuestProgressConditionActionNode : ConditionBaseActionNode
    {
        public LoadQuestProgressConditionActionNode() : base(checkCondition)
        {
        }

        static bool checkCondition(IActionNode sender)
        {
            return SceneManager.questProgressManager.isCheckNow;
        }
    }
}

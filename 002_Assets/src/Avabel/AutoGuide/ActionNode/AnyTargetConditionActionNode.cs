namespace Avabel.AutoGuide.ActionNode
{
	// 攻撃できる相手がいるか
	public class AnyTargetConditionActionNode : ConditionBaseActionNode
	{
		public AnyTargetConditionActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			return FindNearestMonsterActionNode.Get() != null;
		}
	}
}

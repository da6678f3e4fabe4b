namespace Avabel.AutoGuide.ActionNode
{
	// 移動に転送（ポータル）を使ってよいか（{P:UsePortal}）
	public class CanUsePortalConditionActionNode : ConditionBaseActionNode
	{
		public CanUsePortalConditionActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			return (int)GlobalParameter.Get(ParameterType.UsePortal) != 0;
		}
	}
}

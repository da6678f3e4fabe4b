namespace Avabel.AutoGuide.ActionNode
{
	// クエストを受注しているか
	public class AcceptQuestConditionActionNode : ConditionBaseActionNode
	{
		public int TargetQuestId;

		public AcceptQuestConditionActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			AcceptQuestConditionActionNode actionNode = (AcceptQuestConditionActionNode)sender;
			return GameSystem.inst.questManager.ContainsAcceptedQuest(actionNode.TargetQuestId);
		}
	}
}

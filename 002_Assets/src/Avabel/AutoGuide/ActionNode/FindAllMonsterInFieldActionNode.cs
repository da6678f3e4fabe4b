/*
 * Condition node whose condition holds when the given field has at least one monster number; on
 * finish it sends the distinct set of those numbers to each delivery target node.
 */
using System.Collections.Generic;
using Avabel.AutoGuide.ActionNode;

namespace Avabel.AutoGuide.ActionNode
{
	public class FindAllMonsterInFieldActionNode : ConditionBaseActionNode
	{
		public int targetFieldNo;
		public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;

		private HashSet<int> savedMonsterList;

		public FindAllMonsterInFieldActionNode() : base(findEnemyFieldCondition) { }

		static private bool findEnemyFieldCondition(IActionNode sender)
		{
			FindAllMonsterInFieldActionNode actionNode = (FindAllMonsterInFieldActionNode)sender;
			var list = GlobalResources.instance.fieldMonsterData.GetMobNoListInField(actionNode.targetFieldNo);
			// Duplicates are dropped, so a list of 3, 3, 5 yields a set of two numbers.
			actionNode.savedMonsterList = new HashSet<int>(list);
			if(actionNode.savedMonsterList == null || actionNode.savedMonsterList.Count == 0)
			{
				return false;
			}
			return true;
		}
		public override void OnFinish()
		{
			// Nothing is sent when there are no targets or no saved set.
			if(DeliverTargetNodes != null && savedMonsterList != null)
			{
				foreach(var node in DeliverTargetNodes)
				{
					node.SendParameter(savedMonsterList);
				}
			}
		}
	}
}

/*
 * Condition node that gathers the distinct monster numbers of every mob field on one challenge
 * dungeon floor. Its condition holds only when that set is non-empty, and on finish it sends the
 * set to each delivery target node.
 */
using System.Collections.Generic;
using Avabel.AutoGuide.ActionNode;

namespace Avabel.AutoGuide.ActionNode
{
	public class FindAllMonsterInChallengeDungeonActionNode : ConditionBaseActionNode
	{
		public int targetDungeonNo;
		public int targetFloorNo;
		public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;

		private HashSet<int> savedMonsterList;

		public FindAllMonsterInChallengeDungeonActionNode() : base(findEnemyFieldCondition) { }

		static private bool findEnemyFieldCondition(IActionNode sender)
		{
			FindAllMonsterInChallengeDungeonActionNode actionNode = (FindAllMonsterInChallengeDungeonActionNode)sender;
			// An unknown dungeon and floor pair fails the condition and leaves any earlier saved
			// set untouched.
			ChallengeDungeonFloorElement dungeonFloor = global::GlobalResources.instance.challeDungeonFloorData.Find(actionNode.targetDungeonNo, actionNode.targetFloorNo);
			if(dungeonFloor == null)
			{
				return false;
			}
			List<int> list = new List<int>();
			foreach(var fieldNo in dungeonFloor.mobFieldNos)
			{
				var monsterList = global::GlobalResources.instance.fieldMonsterData.GetMobNoListInField(fieldNo);
				list.AddRange(monsterList);
			}
			// The set drops monsters that appear in more than one field, so fields listing 2, 4
			// and 4, 7 give 2, 4, 7.
			actionNode.savedMonsterList = new HashSet<int>(list);
			if(actionNode.savedMonsterList == null || actionNode.savedMonsterList.Count == 0)
			{
				return false;
			}
			return true;
		}
		public override void OnFinish()
		{
			// Nothing is sent when there are no targets or the condition never ran.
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

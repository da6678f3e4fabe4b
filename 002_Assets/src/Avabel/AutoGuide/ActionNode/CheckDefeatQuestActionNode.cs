using System.Collections.Generic;

namespace Avabel.AutoGuide.ActionNode
{
	// 進行中クエストに討伐数の足りないモンスターがいるか（いればそのモンスターを渡す）
	public class CheckDefeatQuestActionNode : ConditionBaseActionNode
	{
		public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;

		private HashSet<int> savedMonsterList;

		public CheckDefeatQuestActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			CheckDefeatQuestActionNode actionNode = (CheckDefeatQuestActionNode)sender;
			actionNode.savedMonsterList = new HashSet<int>();

			var progress = SceneManager.questProgressManager.currentQuestProgressInfo;
			if (progress == null || progress.element == null || progress.isCleared || progress.mobDefeatCounts == null)
			{
				return false;
			}
			QuestTargetInfo[] targets = { progress.element.targetMob1, progress.element.targetMob2, progress.element.targetMob3 };
			foreach (var count in progress.mobDefeatCounts)
			{
				if (count.Key == null)
				{
					continue;
				}
				foreach (var target in targets)
				{
					if (target != null && target.id == count.Key.monster_no && count.Value < target.num)
					{
						actionNode.savedMonsterList.Add(count.Key.monster_no);
					}
				}
			}
			return actionNode.savedMonsterList.Count > 0;
		}

		public override void OnFinish()
		{
			if (DeliverTargetNodes != null && savedMonsterList != null && savedMonsterList.Count > 0)
			{
				foreach (var node in DeliverTargetNodes)
				{
					node.SendParameter(savedMonsterList);
				}
			}
		}
	}
}

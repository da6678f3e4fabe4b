using System.Collections.Generic;

namespace Avabel.AutoGuide.ActionNode
{
	// 進行中クエストに収集数の足りないアイテムがあるか（あれば討伐対象フィールドのモンスターを渡す）
	public class CheckCollectQuestActionNode : ConditionBaseActionNode
	{
		public IDeliverablesAction<HashSet<int>>[] DeliverTargetNodes;

		private HashSet<int> savedMonsterList;

		public CheckCollectQuestActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			CheckCollectQuestActionNode actionNode = (CheckCollectQuestActionNode)sender;
			actionNode.savedMonsterList = null;

			var progress = SceneManager.questProgressManager.currentQuestProgressInfo;
			if (progress == null || progress.element == null || progress.isCleared || progress.itemCollectCounts == null)
			{
				return false;
			}
			QuestTargetInfo[] targets = { progress.element.targetItem1, progress.element.targetItem2, progress.element.targetItem3 };
			bool isShort = false;
			foreach (var count in progress.itemCollectCounts)
			{
				if (count.Key == null)
				{
					continue;
				}
				foreach (var target in targets)
				{
					if (target != null && target.id == count.Key.itemNo && count.Value < target.num)
					{
						isShort = true;
					}
				}
			}
			if (!isShort)
			{
				return false;
			}

			int fieldNo = progress.element.defeat_field_no != 0 ? progress.element.defeat_field_no : SceneManager.currentField.field_no;
			actionNode.savedMonsterList = new HashSet<int>(GlobalResources.instance.fieldMonsterData.GetMobNoListInField(fieldNo));
			return true;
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

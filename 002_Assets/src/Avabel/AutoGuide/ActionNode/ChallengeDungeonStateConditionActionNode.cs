using UGUI.DungeonController;

namespace Avabel.AutoGuide.ActionNode
{
	// チャレンジダンジョンの進行状態の比較
	public class ChallengeDungeonStateConditionActionNode : ConditionBaseActionNode
	{
		public enum ComparisonType
		{
			LessThan = 0,
			LessOrEqual,
			Equal,
			GreaterOrEqual,
			GreaterThan,
		}

		public ComparisonType comparisonType;
		public PvController.PvState comparisonValue;

		public ChallengeDungeonStateConditionActionNode() : base(checkCondition) { }

		static private bool checkCondition(IActionNode sender)
		{
			var myNode = (ChallengeDungeonStateConditionActionNode)sender;
			var sourceValue = (CDgnController.m_inst != null) ? CDgnController.m_inst.State : PvController.PvState.Non;
			var destinationValue = myNode.comparisonValue;
			switch (myNode.comparisonType)
			{
				case ComparisonType.LessThan:
					return sourceValue < destinationValue;
				case ComparisonType.LessOrEqual:
					return sourceValue <= destinationValue;
				case ComparisonType.Equal:
					return sourceValue == destinationValue;
				case ComparisonType.GreaterOrEqual:
					return sourceValue >= destinationValue;
				case ComparisonType.GreaterThan:
					return sourceValue > destinationValue;
			}
			return false;
		}
	}
}

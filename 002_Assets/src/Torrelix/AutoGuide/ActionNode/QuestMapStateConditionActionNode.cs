/*
 * A condition node whose check compares the quest map controller's current state with a configured
 * state, using the order of the enum values.
 */
using static UGUI.DungeonController.PvController;
using Avabel.AutoGuide.ActionNode;

// 名前空間
namespace Torrelix.AutoGuide.ActionNode {
	public class QuestMapStateConditionActionNode : ConditionBaseActionNode {
		/// <summary>
		/// This is static so it can be passed to the base constructor. The base hands the node back
		/// as sender, and the cast reads its settings. With no controller instance, PvState.Non is
		/// the compared value, so Equal against Non then returns true.
		/// </summary>
		private static bool checkCondition(IActionNode sender) {
			var myNode = (QuestMapStateConditionActionNode)sender;

			// 比較元となる値を取得する
			var sourceValue = (QuestMapController.instance != null) ? QuestMapController.instance.GetState() : PvState.Non;
			// 比較先となる値を取得する
			var destinationValue = myNode.comparisonValue;
			// 比較して結果を返す
			switch (myNode.comparisonType) {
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
			// A comparisonType outside the five listed values yields false.
			return false;
		}
		public enum ComparisonType {
			LessThan = 0,
			LessOrEqual,
			Equal,
			GreaterOrEqual,
			GreaterThan,
		}
		/// <summary>
		/// クイズのステートの比較方法
		/// </summary>
		public ComparisonType comparisonType;
		/// <summary>
		/// クイズのステートの比較項目
		/// </summary>
		public UGUI.DungeonController.PvController.PvState comparisonValue;

		/// <summary>
		/// QuestMapStateConditionActionNodeクラスのコンストラクタ
		/// </summary>
		public QuestMapStateConditionActionNode() : base(checkCondition) {
		}
	}
}

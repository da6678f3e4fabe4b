/*
 * Condition node that reads an integer from GlobalParameter and compares it with a configured
 * value. ConditionBaseActionNode calls checkCondition with this node as sender.
 */
using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
	public class CustomConditionActionNode : ConditionBaseActionNode
	{
		public enum ComparisonType
		{
			LessThan,
			LessOrEqual,
			Equal,
			GreaterOrEqual,
			GreaterThan,
		}

		public ParameterType valueType;
		public ComparisonType comparisonType;
		public int comparisonValue;

		public CustomConditionActionNode() : base(checkCondition)
		{
		}

		/// <summary>
		/// The parameter value sits on the left of the comparison. With a value of 3,
		/// GreaterOrEqual and comparisonValue 2, the result is true. An unlisted comparison type
		/// gives false.
		/// </summary>
		static private bool checkCondition(IActionNode sender)
		{
			CustomConditionActionNode actionNode = (CustomConditionActionNode)sender;
			int comparisonResult = (int)GlobalParameter.Get(actionNode.valueType);
			int configValue = actionNode.comparisonValue;
			switch (actionNode.comparisonType)
			{
				case ComparisonType.LessThan:
					return comparisonResult < configValue;
				case ComparisonType.LessOrEqual:
					return comparisonResult <= configValue;
				case ComparisonType.Equal:
					return comparisonResult == configValue;
				case ComparisonType.GreaterOrEqual:
					return comparisonResult >= configValue;
				case ComparisonType.GreaterThan:
					return comparisonResult > configValue;
				default:
					return false;
			}
		}
	}
}

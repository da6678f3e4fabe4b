/*
 * Move node whose target is set through SendParameter and read back by GetParameter, which gives
 * Vector3.zero when no target is set.
 */
using UnityEngine;
using DeliverType = System.Collections.Generic.HashSet<int>;

namespace Avabel.AutoGuide.ActionNode
{
	public class DeliverableMoveActionNode : MoveBaseActionNode, IDeliverablesAction<Vector3>
	{
		public void SendParameter(Vector3 parameter)
		{
			SetTargetPosition(parameter);
		}

		public Vector3 GetParameter()
		{
			return currentTargetPosition.HasValue ? currentTargetPosition.Value : Vector3.zero;
		}
	}
}

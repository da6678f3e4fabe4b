/*
 * Picks a random reachable point around the owner and, when the node finishes, delivers it to
 * DeliverTargetNodes. IsFinish is always true, so all the work happens in OnFinish.
 */
using UnityEngine;
using UnityEngine.AI;
using Avabel.AutoGuide.ActionNode;


namespace Torrelix.AutoGuide.ActionNode {
	public class RandomPositionActionNode : IActionNode {
		public IDeliverablesAction<Vector3>[] DeliverTargetNodes;
		public float minRange = 10f;
		public float maxRange = 20f;

		public RandomPositionActionNode() { }
		
		public RandomPositionActionNode(float min, float max) {
			SetRange(min, max);
		}

		public bool IsFinish {
			get {
				return true;
			}
		}

		[SerializeField]
		public IActionNode NextNode {
			get; set;
		}

		public void SetRange(float min, float max) {
			minRange = min;
			maxRange = max;
		}

		public void OnStart() {
		}
		public void OnUpdate() {
		}

		public void OnFinish() {
			if (DeliverTargetNodes != null && DeliverTargetNodes.Length > 0)
			{
				Vector3? randamPosition = null;
				for (int loopCount = 0; loopCount < 100; loopCount++)
				{
					// A random horizontal direction scaled to a distance between minRange and
					// maxRange. With 10 and 20 and a Random.value of 0.25, the distance is 12.5.
					Vector3 randomedOffset = new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f).normalized * (minRange + ((maxRange - minRange) * Random.value));
					Vector3 targetPosition = Avabel.AutoGuide.AutoGuideStatus.Current.Owner.transform.position + randomedOffset;
					NavMeshHit hit;
					// Snaps the point to the NavMesh within 3 units in any area. After 100 misses,
					// nothing is delivered.
					if (NavMesh.SamplePosition(targetPosition, out hit, 3.0f, -1))
					{
						randamPosition = hit.position;
						break;
					}
				}

				if (randamPosition != null)
				{
					foreach (var node in DeliverTargetNodes)
					{
						node.SendParameter(randamPosition.Value);
					}
				}
			}
		}

		public void OnFinally() {
		}
	}
}

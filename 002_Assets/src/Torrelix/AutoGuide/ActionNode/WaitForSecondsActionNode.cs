/*
 * Waits for Duration seconds. OnStart resets the remaining time, each OnUpdate subtracts the
 * frame's deltaTime, and IsFinish turns true at zero or below. A Duration of 0 finishes without
 * any update.
 */
using UnityEngine;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode {
	public class WaitForSecondsActionNode : IActionNode {
		private float timeRemain;
		
		public float Duration;

		public bool IsFinish {
			get {
				return timeRemain <= 0;
			}
		}

		[SerializeField]
		public IActionNode NextNode {
			get; set;
		}

		public void Rewind() {
			timeRemain = Duration;
		}

		public void OnStart() {
			Rewind();
		}

		public void OnUpdate() {
			timeRemain -= Time.deltaTime;
		}

		public void OnFinish() {
		}

		public virtual void OnFinally() {
		}
	}
}

/*
 * A pass-through node: all of its callbacks are empty and IsFinish is always true, so it does no
 * work of its own.
 */
using UnityEngine;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode {
	public class SetVariableActionNode : IActionNode {
		public bool IsFinish {
			get {
				return true;
			}
		}

		[SerializeField]
		public IActionNode NextNode {
			get; set;
		}

		public void OnStart() {
		}
		public void OnUpdate() {
		}

		public void OnFinish() {
		}

		public void OnFinally() {
		}
	}
}

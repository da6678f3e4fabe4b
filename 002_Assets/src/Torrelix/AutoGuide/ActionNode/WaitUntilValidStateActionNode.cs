/*
 * Polls the scene: IsFinish becomes true once a current field exists and gameplay is not flagged
 * invalid. All of its callbacks are empty.
 */
using UnityEngine;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode {
	public class WaitUntilValidStateActionNode : IActionNode {
		
		public bool IsFinish {
			get {
				return (SceneManager.currentField != null && !SceneManager.invalidGamePlay);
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

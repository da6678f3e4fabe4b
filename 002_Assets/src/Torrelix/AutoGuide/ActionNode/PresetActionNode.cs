/*
 * Builds a node chain from a preset type and runs it either as the controller's main node or as a
 * sub node. In main mode, the chain's tail node receives this node's NextNode, and this node
 * finishes at once. In sub mode, it finishes at once, or, with WaitUntilFinish, when the sub
 * node's status stops running.
 */
using UnityEngine;
using AutoGuideNodePresets = Avabel.AutoGuide.AutoGuideNodePresets;
using Avabel.AutoGuide;
using Avabel.AutoGuide.ActionNode;

namespace Torrelix.AutoGuide.ActionNode
{
	public class PresetActionNode : IActionNode
	{
		/// <summary>
		/// When set, the chain built on the first OnStart is kept and started again instead of a
		/// new one being built.
		/// </summary>
		public bool ReuseNode;
		public bool StartAsMain; // Start as the main node instead of a sub node
		public bool WaitUntilFinish;
		public AutoGuideNodePresets.PresetType Preset;

		private AutoGuideStatus targetNodeStatus;
		private IActionNode TargetActionNode;

		public bool IsFinish { get; private set; }
		[SerializeField] public IActionNode NextNode { get; set; }

		public virtual void OnStart()
		{
			IsFinish = false;

			if (StartAsMain)
			{
				if (!ReuseNode || TargetActionNode == null)
				{
					IActionNode subNode = null;
					TargetActionNode = AutoGuideNodePresets.GetPreset(Preset, ref subNode);

					if (NextNode != null)
					{
						subNode.NextNode = NextNode;
					}
				}

				AutoGuideStatus.Current.Controller.StartNode(TargetActionNode);

				IsFinish = true;
			}
			else
			{
				if (!ReuseNode || TargetActionNode == null)
				{
					IActionNode subNode = null;
					TargetActionNode = AutoGuideNodePresets.GetPreset(Preset, ref subNode);
				}
				targetNodeStatus = AutoGuideStatus.Current.Controller.StartSubNode(TargetActionNode);

				if (!WaitUntilFinish)
				{
					IsFinish = true;
				}
			}

		}

		public virtual void OnUpdate() {
			if (!targetNodeStatus.IsRunning) {
				IsFinish = true;
			}
		}

		public virtual void OnFinish() { }

		public virtual void OnFinally() {
			targetNodeStatus = null;
		}
	}
}

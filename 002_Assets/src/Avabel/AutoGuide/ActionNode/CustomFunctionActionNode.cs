/*
 * Builds the next part of the chain lazily: each update calls the supplied function until it
 * returns a node, keeps that node as the next one, and links the returned last node to the
 * reserved next node.
 */
using UnityEngine;

namespace Avabel.AutoGuide.ActionNode
{
	public class CustomFunctionActionNode : IActionNode
	{
		public delegate IActionNode CustonFunctionDelegate(ref IActionNode lastNode);
		public CustonFunctionDelegate CustomFunction;

		public bool IsFinish { get { return NextNode != null; } }
		public IActionNode ReservedNextNode { get; set; }

		private IActionNode savedNextNode = null;
		public bool ReuseNode = true;
		public IActionNode NextNode
		{
			get { return this.savedNextNode; }
			// Assigned values are ignored, so the next node comes only from the function.
			set { }
		}

		public virtual void OnStart()
		{
			// With reuse off, each start clears the cached node and the function runs again.
			if (!ReuseNode)
			{
				this.savedNextNode = null;
			}
		}

		public virtual void OnUpdate()
		{
			if (savedNextNode == null)
			{
				IActionNode lastNode = null;
				this.savedNextNode = CustomFunction(ref lastNode);
				if (lastNode != null)
				{
					lastNode.NextNode = ReservedNextNode;
				}
			}
		}
		public virtual void OnFinish() { }
		public virtual void OnFinally() { }
	}
}

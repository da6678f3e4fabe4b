namespace Avabel.AutoGuide.ActionNode
{
	// NPCをタップする（MoveToNPC から対象NPCを受け取る）
	public class ClickNPCActionNode : IActionNode, IDeliverablesAction<NPCElement>
	{
		public int TargetNPCNo;

		public bool IsFinish { get; private set; }
		public IActionNode NextNode { get; set; }

		public void SendParameter(NPCElement parameter)
		{
			TargetNPCNo = parameter != null ? parameter.npcNo : 0;
		}

		public NPCElement GetParameter()
		{
			return GlobalResources.instance.npcData.find(TargetNPCNo);
		}

		public virtual void OnStart()
		{
			foreach (var ctrl in SceneManager.npcManager)
			{
				var npc = ctrl as NPCController;
				if (npc != null && npc.NpcElement != null && npc.NpcElement.npcNo == TargetNPCNo)
				{
					npc.ExecNPCTap();
					break;
				}
			}
			IsFinish = true;
		}

		public virtual void OnUpdate() { }
		public virtual void OnFinish() { }
		public virtual void OnFinally() { }
	}
}

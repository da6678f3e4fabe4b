namespace Avabel.AutoGuide.ActionNode
{
	// ショートカットに登録されたアイテムを使用する（TargetItemNo が0なら最初に使えるアイテム）
	public class ConsumeItemActionNode : IActionNode
	{
		public int TargetItemNo;

		public bool IsFinish { get; private set; }
		public IActionNode NextNode { get; set; }

		public virtual void OnStart()
		{
			var owner = AutoGuideStatus.Current.Owner;
			for (int i = 0; owner != null && i < owner.ShortcutButtonCount; i++)
			{
				var button = owner.GetShortcutButton(i);
				if (button == null || button.kind != ShortcutKind.Item || button.itemInfo == null || button.IsUnavailable || button.notUseButton)
				{
					continue;
				}
				if (TargetItemNo != 0 && button.itemInfo.m_itemNo != TargetItemNo)
				{
					continue;
				}
				ShortCutManager.m_inst.ItemUse(button);
				break;
			}
			IsFinish = true;
		}

		public virtual void OnUpdate() { }
		public virtual void OnFinish() { }
		public virtual void OnFinally() { }
	}
}

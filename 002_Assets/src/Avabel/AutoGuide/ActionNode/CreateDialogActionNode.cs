
/*
 * Shows a Yes/No or OK-only dialog built from string-table ids, then branches: NextNode gives
 * TrueNode after a true answer and FalseNode otherwise. OnStart creates the dialog, OnDialogAction
 * records the answer, and OnUpdate finishes once the dialog reference compares equal to null.
 */
namespace Avabel.AutoGuide.ActionNode
{
	public class CreateDialogActionNode : IActionNode
	{
		public enum DialogTypeEnum
		{
			YesNo,
			OKOnly,
		}

		[UnityEngine.SerializeField]
		public DialogTypeEnum DialogType;
		[UnityEngine.SerializeField]
		public string DialogTitleTextId;
		[UnityEngine.SerializeField]
		public string DialogMessageTextId;
		[UnityEngine.SerializeField]
		public string DialogYesTextId = "YesNoUI1";
		[UnityEngine.SerializeField]
		public string DialogNoTextId = "YesNoUI2";
		[UnityEngine.SerializeField]
		public UGUI.DialogBase.BackgroundType DialogBackgroundType = UGUI.DialogBase.BackgroundType.BlurButton;

		[UnityEngine.SerializeField]
		public IActionNode TrueNode { get; set; }
		[UnityEngine.SerializeField]
		public IActionNode FalseNode { get; set; }

		public bool IsFinish { get; private set; }

		private bool conditionResult = false;
		public IActionNode NextNode
		{
			get
			{
				if (this.conditionResult)
				{
					return this.TrueNode;
				}
				return this.FalseNode;
			}
			// Setting NextNode writes only TrueNode, so FalseNode has to be set on its own.
			set
			{
				this.TrueNode = value;
			}
		}

		private UGUI.DialogBase<bool> dialog;
		public virtual void OnStart()
		{
			this.IsFinish = false;

			switch (DialogType)
			{
				case DialogTypeEnum.YesNo:
					dialog = UGUI.YesNoDialog.Create(OnDialogAction,
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogTitleTextId)),
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogMessageTextId)),
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogYesTextId)),
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogNoTextId)),
						DialogBackgroundType,
						UGUI.CanvasManager.Layer.SceneUI
					);
					break;
				case DialogTypeEnum.OKOnly:
				// Any type other than YesNo gets the OK dialog, which uses DialogYesTextId for its
				// single button.
				default:
					dialog = UGUI.OkDialog.Create(OnDialogAction,
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogTitleTextId)),
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogMessageTextId)),
						StringTable.GetStringTable(StringTable.GetDefined(this.DialogYesTextId)),
						DialogBackgroundType,
						UGUI.CanvasManager.Layer.SceneUI
					);
					break;
			}
		}
		void OnDialogAction(bool result)
		{
			this.conditionResult = result;
		}

		public virtual void OnUpdate()
		{
			// OnDialogAction only records the answer, so the branch comes from whatever
			// conditionResult holds when the dialog becomes null.
			this.IsFinish = dialog == null;
		}

		public virtual void OnFinish() { }
		public virtual void OnFinally() { }
	}
}

/*
 * Yes/no confirmation dialog made from a prefab by the Create overloads. Create fills the title,
 * message and button labels through UIUtil.GetModifiedMessage, stores the callback and sets the
 * background type. Yes reports true; no and the background button report false; each then closes
 * the dialog. Labels not given come from the string table.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public class YesNoDialog : DialogBase<bool> {
		[SerializeField] private Button _yesButton;
		[SerializeField] private Button _noButton;
		[SerializeField] private Text _yesText;
		[SerializeField] private Text _noText;
		[SerializeField] private ScrollRect _scrollRect;

		private Button yesButton {
			get { return _yesButton; }
		}

		private Button noButton {
			get { return _noButton; }
		}

		private Text yesText {
			get { return _yesText; }
		}

		private Text noText {
			get { return _noText; }
		}

		private ScrollRect scrollRect {
			get { return _scrollRect; }
		}

		protected override void Awake() {
			base.Awake();
			yesButton.onClick.AddListener(OnClickYes);
			noButton.onClick.AddListener(OnClickNo);
			// A click on the background counts as No.
			backgroundButton.onClick.AddListener(OnClickNo);
		}

		protected virtual void Start() {
			if(scrollRect) {
				// A ScrollRect's normalized position of 1 is the top, so long messages start
				// scrolled to their beginning.
				scrollRect.verticalNormalizedPosition = 1f;
			}
		}

		protected virtual void OnClickYes() {
			// The callback runs before Close, and a null callback is skipped while the dialog
			// still closes.
			resultAction?.Invoke(true);
			Close();
		}

		protected virtual void OnClickNo() {
			resultAction?.Invoke(false);
			Close();
		}

		public override bool OnBackKey() {
			// When the CanvasGroup is not blocking raycasts the back key does nothing, yet it is
			// still consumed because true is returned.
			if(this.CanvasGroup().blocksRaycasts) {
				OnClickNo();
			}
			return true;
		}

		public override void SelectFirstObject() {
			yesButton.Select();
		}

		public override void SelectCancelObject() {
			noButton.Select();
		}

		public static YesNoDialog Create(System.Action<bool> resultAction, string message, DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton) {
			// Passes an empty title.
			return Create(resultAction, string.Empty, message, bgType);
		}

		public static YesNoDialog Create(System.Action<bool> resultAction, string title, string message, DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton) {
			// Yes and no labels default to the string table's YesNoUI1 and YesNoUI2 entries.
			return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.YesNoUI1), StringTable.GetStringTable(StringTable.TableData.YesNoUI2), bgType);
		}

		/// <summary>
		/// The layer defaults to the dialog layer; the other overloads always use that default.
		/// </summary>
		public static YesNoDialog Create(System.Action<bool> resultAction, string title, string message, string yesText, string noText, DialogBase.BackgroundType bgType = DialogBase.BackgroundType.BlurButton, CanvasManager.Layer layer = CanvasManager.Layer.Dialog) {
			var dialog = UIUtil.CreatePanelUI<YesNoDialog>("UGUI/Dialog/YesNoDialog", layer);
			dialog.titleText.text = UIUtil.GetModifiedMessage(title);
			dialog.messageText.text = UIUtil.GetModifiedMessage(message);
			dialog.yesText.text = UIUtil.GetModifiedMessage(yesText);
			dialog.noText.text = UIUtil.GetModifiedMessage(noText);
			dialog.resultAction = resultAction;
			dialog.SetBackgroundType(bgType);
			return dialog;
		}
	}
}

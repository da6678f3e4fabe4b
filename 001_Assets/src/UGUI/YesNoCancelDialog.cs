/*
 * A three-choice dialog that reports Yes, No or Cancel to its callback and then closes. Cancel is
 * reached through the cancel button, through the background button when a Button background type
 * is chosen, and through the back key while the dialog blocks raycasts. The Create overloads chain
 * together. The message-only form supplies an empty title, the title form fills the three labels
 * from the string table, and the full form builds the panel and sets the texts, callback,
 * background and default result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    public class YesNoCancelDialog : DialogBase<YesNoCancelDialog.Result> {
        public enum Result {
            Yes,
            No,
            Cancel,
        }

        [SerializeField]
        private Button _yesButton;
        [SerializeField]
        private Button _noButton;
        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Text _yesText;
        [SerializeField]
        private Text _noText;
        [SerializeField]
        private Text _cancelText;
        [SerializeField]
        private ScrollRect _scrollRect;
        private Button yesButton { get { return _yesButton; } }
        private Button noButton { get { return _noButton; } }
        private Button cancelButton { get { return _cancelButton; } }

        private Text yesText { get { return _yesText; } }
        private Text noText { get { return _noText; } }
        private Text cancelText { get { return _cancelText; } }
        private ScrollRect scrollRect { get { return _scrollRect; } }

        private Result defaultResult { get; set; }

        /// <summary>
        /// A click on the background, when it is enabled, counts as Cancel, the same as the cancel
        /// button.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            yesButton.onClick.AddListener(OnClickYes);
            noButton.onClick.AddListener(OnClickNo);
            cancelButton.onClick.AddListener(OnClickCancel);
            backgroundButton.onClick.AddListener(OnClickCancel);
        }

        protected virtual void Start() {
            //ScrollRectがあったら一番下にスクロールしておく
            if (scrollRect) {
                scrollRect.verticalNormalizedPosition = 1;
            }
        }

        /// <summary>
        /// The callback runs before Close. The dialog is therefore still visible during the
        /// callback, and it is destroyed only after the hide coroutine ends.
        /// </summary>
        protected virtual void OnClickYes() {
            if (resultAction!=null) {
                resultAction(Result.Yes);
            }
            Close();
        }

        protected virtual void OnClickNo() {
            if (resultAction!=null) {
                resultAction(Result.No);
            }
            Close();
        }

        protected virtual void OnClickCancel() {
            if (resultAction!=null) {
                resultAction(Result.Cancel);
            }
            Close();
        }

        /// <summary>
        /// Mirrors the base guard but answers Cancel, so a caller waiting on the callback is always
        /// told the result.
        /// </summary>
        public override bool OnBackKey() {
            if (this.CanvasGroup().blocksRaycasts) {
                OnClickCancel();
            }
            return true;
        }

        /// <summary>
        /// Gives the Yes button the EventSystem selection.
        /// </summary>
        public override void SelectFirstObject() {
            yesButton.Select();
        }

        /// <summary>
        /// Gives the Cancel button the EventSystem selection.
        /// </summary>
        public override void SelectCancelObject() {
            cancelButton.Select();
        }

        /// <summary>
        /// Example: Create(cb, "Quit?") uses an empty title, the YesNoUI1, YesNoUI2 and CancelUI1
        /// labels, Cancel as the default, a BlurButton background and the Dialog layer.
        /// </summary>
        public static YesNoCancelDialog Create(System.Action<Result> resultAction, string message, Result defaultResult = Result.Cancel, BackgroundType bgType = BackgroundType.BlurButton) {
            return Create(resultAction, string.Empty, message, defaultResult, bgType);
        }

        public static YesNoCancelDialog Create(System.Action<Result> resultAction, string title, string message, Result defaultResult = Result.Cancel, BackgroundType bgType = BackgroundType.BlurButton) {
            return Create(resultAction, title, message,
                StringTable.GetStringTable(StringTable.TableData.YesNoUI1),
                StringTable.GetStringTable(StringTable.TableData.YesNoUI2),
                StringTable.GetStringTable(StringTable.TableData.CancelUI1),
                defaultResult, bgType, CanvasManager.Layer.Dialog);
        }

        public static YesNoCancelDialog Create(System.Action<Result> resultAction, string title, string message, string yesText, string noText, string cancelText, Result defaultResult = Result.Cancel, BackgroundType bgType = BackgroundType.BlurButton, CanvasManager.Layer layer = CanvasManager.Layer.Dialog) {
            // Every string goes through GetModifiedMessage before display. SetBackgroundType runs
            // after the texts are set, and with BlurButton it adds a blur view behind all of them.
            var dialog = UIUtil.CreatePanelUI<YesNoCancelDialog>("UGUI/Dialog/YesNoCancelDialog", layer);
            dialog.titleText.text = UIUtil.GetModifiedMessage(title);
            dialog.messageText.text = UIUtil.GetModifiedMessage(message);
            dialog.yesText.text = UIUtil.GetModifiedMessage(yesText);
            dialog.noText.text = UIUtil.GetModifiedMessage(noText);
            dialog.cancelText.text = UIUtil.GetModifiedMessage(cancelText);
            dialog.resultAction = resultAction;
            dialog.SetBackgroundType(bgType);
            dialog.defaultResult = defaultResult;
            return dialog;
        }
    }
}

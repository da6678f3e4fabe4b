/*
 * A one-button message dialog whose only answer is true. The button, the background button and the
 * back key all go through OnClick, which invokes the callback with true and then closes. Create
 * builds the panel at the given resource path, passes the title, message and label through
 * UIUtil.GetModifiedMessage, and then applies the background type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    public class OkDialog : DialogBase<bool> {
        public const bool DefaultResult = true;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Text _buttonText;
        [SerializeField]
        private ScrollRect _scrollRect;
        protected Button button { get { return _button; } }
        protected Text buttonText { get { return _buttonText; } }
        private ScrollRect scrollRect { get { return _scrollRect; } }

        /// <summary>
        /// OnClick reads resultAction at click time, so Create can assign it after these listeners
        /// are added. The background listener fires only when a Button background type enabled it.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            button.onClick.AddListener(OnClick);
            backgroundButton.onClick.AddListener(OnClick);
        }

        protected virtual void Start() {
            //ScrollRectがあったら一番下にスクロールしておく
            if (scrollRect) {
                scrollRect.verticalNormalizedPosition = 1;
            }
        }

        protected virtual void OnClick() {
            if (resultAction!=null) {
                resultAction(true);
            }
            Close();
        }

        /// <summary>
        /// The back key works like pressing the button, so the callback still gets true rather than
        /// the dialog closing silently as in the base class.
        /// </summary>
        public override bool OnBackKey() {
            if (this.CanvasGroup().blocksRaycasts) {
                OnClick();
            }
            return true;
        }

        public override void SelectFirstObject() {
            button.Select();
        }

        /// <summary>
        /// The button label comes from the CloseUI1 string-table entry, and the dialog opens on the
        /// Dialog layer.
        /// </summary>
        public static OkDialog Create(System.Action<bool> resultAction, string title, string message, BackgroundType bgType = BackgroundType.BlurButton) {
            return Create(resultAction, title, message, StringTable.GetStringTable(StringTable.TableData.CloseUI1), bgType, CanvasManager.Layer.Dialog);
        }

        public static OkDialog Create(System.Action<bool> resultAction, string title, string message, string buttonText, BackgroundType bgType = BackgroundType.BlurButton, CanvasManager.Layer layer = CanvasManager.Layer.Dialog) {
            var dialog = UIUtil.CreatePanelUI<OkDialog>("UGUI/Dialog/OkDialog", layer);
            dialog.titleText.text = UIUtil.GetModifiedMessage(title);
            dialog.messageText.text = UIUtil.GetModifiedMessage(message);
            dialog.resultAction = resultAction;
            dialog.buttonText.text = UIUtil.GetModifiedMessage(buttonText);
            dialog.SetBackgroundType(bgType);
            return dialog;
        }
    }
}

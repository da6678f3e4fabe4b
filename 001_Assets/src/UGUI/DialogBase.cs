/*
 * Shared lifecycle for modal dialogs. On Awake a dialog starts a 0.25-second display coroutine and
 * calls UIUtil.DisableNGUIInput. Close runs a 0.25-second hide and then destroys the GameObject,
 * so OnDestroy re-enables input only after the hide has finished. SetBackgroundType sets up the
 * serialized background button as a tint, a blur or an invisible layer, and makes it clickable
 * only for the Button variants. The generic subclass adds a result callback typed to each dialog's
 * answer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    public abstract class DialogBase : UIPanel {
        /// <summary>
        /// Variants without "Button" disable the background's Button component, so its onClick
        /// listeners do not fire. The "Button" variants enable it.
        /// </summary>
        public enum BackgroundType {
            None,
            Blur,
            BlurButton,
            Tint,
            TintButton,
            Invisible,
            InvisibleButton
        }

        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Button _backgroundButton;
        protected Text titleText { get { return _titleText; } }
        protected Text messageText { get { return _messageText; } }
        protected Button backgroundButton { get { return _backgroundButton; } }

        /// <summary>
        /// Input is disabled once here and re-enabled once in OnDestroy, so each open dialog keeps
        /// it off until it is destroyed.
        /// </summary>
        protected virtual void Awake() {
            Open();
            UIUtil.DisableNGUIInput();
        }

        protected virtual void OnDestroy() {
            UIUtil.EnableNGUIInput();
        }

        protected virtual void Open() {
            StartCoroutine(UIUtil.Display(gameObject, 0.25f));
        }

        protected virtual void Close() {
            StartCoroutine(CloseTask());
        }

        /// <summary>
        /// Destroy waits for the hide coroutine, so the dialog stays on screen until its fade-out
        /// ends.
        /// </summary>
        private IEnumerator CloseTask() {
            yield return UIUtil.Hide(gameObject, 0.25f);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Acts only while the CanvasGroup blocks raycasts. It returns true either way, so the back
        /// key counts as handled even when ignored.
        /// </summary>
        public override bool OnBackKey() {
            if (this.CanvasGroup().blocksRaycasts) {
                Close();
            }
            return true;
        }

        /// <summary>
        /// None and any unlisted value deactivate the background button's GameObject. Only
        /// InvisibleButton reactivates it; the other cases assume it is still active.
        /// </summary>
        protected virtual void SetBackgroundType(BackgroundType type) {
            switch (type) {
            case BackgroundType.None:
            default:
                backgroundButton.gameObject.SetActive(false);
                break;
            case BackgroundType.Tint:
                var tintImage = backgroundButton.GetComponent<Image>();
                tintImage.color = UIUtil.DefaultTintColor;
                backgroundButton.enabled = false;
                break;
            case BackgroundType.Blur:
                // SetAsFirstSibling draws the blur behind the dialog's other children. Each call
                // adds another BlurView.
                var blurView = BlurView.Create(transform);
                blurView.transform.SetAsFirstSibling();
                backgroundButton.enabled = false;
                break;
            case BackgroundType.Invisible:
                var invImage = backgroundButton.GetComponent<Image>();
                invImage.color = Color.clear;
                backgroundButton.enabled = false;
                break;
            case BackgroundType.TintButton:
                var tintButtonImage = backgroundButton.GetComponent<Image>();
                tintButtonImage.color = UIUtil.DefaultTintColor;
                backgroundButton.enabled = true;
                break;
            case BackgroundType.BlurButton:
                var blurButtonView = BlurView.Create(transform);
                blurButtonView.transform.SetAsFirstSibling();
                backgroundButton.enabled = true;
                break;
            case BackgroundType.InvisibleButton:
                var invButtonImage = backgroundButton.GetComponent<Image>();
                invButtonImage.color = Color.clear;
                backgroundButton.gameObject.SetActive(true);
                backgroundButton.enabled = true;
                break;

            }
        }
    }

    public abstract class DialogBase<T> : DialogBase {
        protected virtual System.Action<T> resultAction { get; set; }
    }
}

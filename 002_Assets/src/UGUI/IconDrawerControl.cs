/*
 * A drawer menu that opens and closes its content panel with tweens on the panel and its parent.
 * While it animates, the viewport is sized by a layout element with the layout group off; the
 * group comes back only once opening finishes. Start and OnDisable snap the drawer to its default
 * state. Open hooks activate the content's parent before the tweens run, and close hooks hide it
 * after. The button image's X scale is -1 when open and 1 when closed.
 */
using uTools;
using UnityEngine;
using UnityEngine.UI;

// WVH用メニューアイコン
namespace UGUI
{
    public class IconDrawerControl : DrawerControl
    {
        [SerializeField]
        private Image _buttonImage;
        private Image buttonImage
        {
            get { return _buttonImage; }
        }

        [SerializeField]
        private HorizontalOrVerticalLayoutGroup _viewportLayoutGroup;
        private HorizontalOrVerticalLayoutGroup viewportLayoutGroup
        {
            get { return _viewportLayoutGroup; }
        }

        [SerializeField]
        private LayoutElement _viewportLayoutElement;
        private LayoutElement viewportLayoutElement
        {
            get { return _viewportLayoutElement; }
        }

        private void OnDisable()
        {
            // If the object is disabled mid-animation, it jumps to its default open or closed
            // state instead of being left part-way.
            if (animationing)
            {
                if (defaultOpen) OpenImmediate();
                else CloseImmediate();
            }
        }

        /// <summary>
        /// Only registers the click handler; the base Awake is not called from here.
        /// </summary>
        protected override void Awake()
        {
            // ボタン用のメソッドをハンドラに登録しておく
            if (button) button.onClick.AddListener(OnClickButton);
        }

        private void Start()
        {
            if (defaultOpen) OpenImmediate();
            else CloseImmediate();
        }
        protected override void OnCloseStart()
        {
            LayoutRebuilder.MarkLayoutForRebuild(this.RectTransform());
            // The layout element drives the viewport size while the drawer closes; the layout
            // group stays off until a later OnOpenFinish.
            viewportLayoutElement.enabled = true;
            viewportLayoutGroup.enabled = false;
            base.OnCloseStart();
        }
        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            buttonImage.transform.SetLocalScaleX(1f);
            // The content's parent is hidden only after the close finishes, so the content stays
            // visible while it closes.
            contentPanel.transform.parent.gameObject.SetActive(false);
        }
        protected override void OnOpenStart()
        {
            contentPanel.transform.parent.gameObject.SetActive(true);
            viewportLayoutElement.enabled = true;
            viewportLayoutGroup.enabled = false;
            base.OnOpenStart();
        }
        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            buttonImage.transform.SetLocalScaleX(-1f);
            // Only after opening completes does the layout group take over the viewport from the
            // layout element.
            viewportLayoutGroup.enabled = true;
            viewportLayoutElement.enabled = false;
        }
        public override void OpenImmediate()
        {
            contentPanel.transform.parent.gameObject.SetActive(true);
            viewportLayoutElement.enabled = true;
            viewportLayoutGroup.enabled = false;
            base.OpenImmediate();
        }
        protected override Tweener[] GetDrawerTweens()
        {
            // Both the content panel and its parent are animated. GetComponent gives null for
            // either one that has no Tweener.
            return new Tweener[] { contentPanel.GetComponent<Tweener>(), contentPanel.transform.parent.GetComponent<Tweener>() };
        }
    }
}

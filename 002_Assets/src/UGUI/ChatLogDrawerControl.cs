/*
 * A chat log drawer with a resize bar. Dragging the bar changes the content height, kept between
 * 110 and a maximum derived from the canvas height. Clicking the bar calls OnClickButton. The
 * drawer's own button is hidden while the drawer opens and while it is open, and is shown and
 * selected again when closing finishes. The resize bar takes the selection once the drawer is
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
    public class ChatLogDrawerControl : DrawerControl
    {
        /// <summary>
        /// ログウィンドウの高さの最小値
        /// </summary>
        const float LogWindowHeightMin = 110;

        /// <summary>
        /// ログウィンドウの高さの最大値
        /// </summary>
        float LogWindowHeightMax = 540f;

        /// <summary>
        /// ログウィンドウの高さの初期値
        /// </summary>
        const float LogWindowHeightDefault = 277f;


        /// <summary>
        /// ログウィンドウのリサイズバー
        /// </summary>
        [SerializeField]
        ChatLogExtensionButton _extensionButton;

        ChatLogExtensionButton extensionButton { get { return _extensionButton; } }

        protected override void Awake()
        {
            base.Awake();
            // The maximum is the canvas height minus 540; a canvas 1080 high gives 540. Since
            // OnDrag checks the maximum first, a maximum below 110 takes precedence.
            LogWindowHeightMax = CanvasManager.instance.canvasSize.y - 540f;
            extensionButton.onClick.AddListener(OnClickButton);
            extensionButton.onDrag.AddListener(OnDrag);
        }

        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            button.gameObject.SetActive(true);
            button.Select();
        }

        protected override void OnOpenStart()
        {
            base.OnOpenStart();
            button.gameObject.SetActive(false);
        }

        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            button.gameObject.SetActive(false);
            extensionButton.Select();
        }

        /// <summary>
        /// リサイズバーのドラッグに合わせてログウィンドウの高さを変える
        /// </summary>
        void OnDrag(PointerEventData eventData)
        {
            // The pointer movement is scaled from screen to canvas units and only its vertical
            // part is kept. It is subtracted, so dragging down by 20 makes the window 20 taller.
            Vector2 delta = eventData.delta * CanvasManager.instance.screenToCanvasScale;
            delta.x = 0f;
            Vector2 size = contentRectTra.sizeDelta - delta;
            if (size.y > LogWindowHeightMax)
            {
                size.y = LogWindowHeightMax;
            }
            else if (size.y < LogWindowHeightMin)
            {
                size.y = LogWindowHeightMin;
            }
            contentRectTra.sizeDelta = size;
        }
    }
}

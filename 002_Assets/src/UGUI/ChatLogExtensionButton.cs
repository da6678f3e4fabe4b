/*
 * A selectable resize handle that turns pointer input into two events. onDrag receives the
 * PointerEventData when a drag begins and on every drag move. onClick fires on submit, or on a
 * pointer release that was not a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UGUI
{
    /// <summary>
    /// チャットログのウィンドウリサイズのボタン
    /// </summary>
    public class ChatLogExtensionButton : Selectable
        , IBeginDragHandler
        , IDragHandler
        , ISubmitHandler
    {

        /// <summary>
        /// ドラッグに応じた数値を受け取るイベント
        /// </summary>
        ReceiveEvent _onDrag = new ReceiveEvent();

        /// <summary>
        /// ボタンが押されたときの通知
        /// </summary>
        Button.ButtonClickedEvent _onClick = new Button.ButtonClickedEvent();

        public virtual ReceiveEvent onDrag { get { return _onDrag; } }
        public virtual Button.ButtonClickedEvent onClick { get { return _onClick; } }

        public void OnBeginDrag(PointerEventData pointerEventData)
        {
            onDrag.Invoke(pointerEventData);
        }

        public void OnDrag(PointerEventData pointerEventData)
        {
            onDrag.Invoke(pointerEventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            onClick.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            // A release that ends a drag is not treated as a click, so resizing does not also
            // trigger the click handler.
            if (!eventData.dragging) // クリック判定
            {
                onClick.Invoke();
            }
        }

        public class ReceiveEvent : UnityEvent<PointerEventData> { }
    }
}

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// 長押しも受け付けるボタン。押したまま LongPressIntervalSeconds 経つと onLongPressEnable を呼び、その後のクリックは呼ばない
    /// </summary>
    public class LongPressButton : Button
    {
        [SerializeField]
        private float _longPressIntervalSeconds = 1f;

        private UnityEvent _onLongPressEnable = new UnityEvent();

        private float? pressStartTime;
        private bool longPressed;

        public UnityEvent onLongPressEnable
        {
            get { return _onLongPressEnable; }
        }

        /// <summary>
        /// 長押しになるまでの秒数
        /// </summary>
        public float LongPressIntervalSeconds
        {
            get { return _longPressIntervalSeconds; }
            set { _longPressIntervalSeconds = value; }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            pressStartTime = Time.time;
            longPressed = false;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            pressStartTime = null;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (longPressed)
            {
                longPressed = false;
                return;
            }
            base.OnPointerClick(eventData);
        }

        private void Update()
        {
            if (!pressStartTime.HasValue || Time.time - pressStartTime.Value < _longPressIntervalSeconds)
            {
                return;
            }
            pressStartTime = null;
            longPressed = true;
            if (IsActive() && IsInteractable())
            {
                _onLongPressEnable.Invoke();
            }
        }
    }
}

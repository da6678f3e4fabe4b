/*
 * Forwards event-system events on one button to its owning UiPanelControl's OnChild* methods,
 * passing the button's GameObject. panelControll must be set before any event arrives, or the
 * forwarding call throws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI {
	public class UiComponentControl : MonoBehaviour, ISubmitHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IScrollHandler, IDragHandler {
		public UiPanelControl panelControll;
		public object optionGameData = null;

		void OnSubmit() {
			panelControll.OnChildSubmit(gameObject);
		}

		void OnClick() {
			// Time.time stays the same within a frame, so all forwarders of one panel deliver at
			// most one click per frame through the shared last_click_time.
			if(panelControll.last_click_time != Time.time) {
				panelControll.last_click_time = Time.time;
				panelControll.OnChildClick(gameObject);
			}
		}

		void OnPress(bool isPressed) {
			panelControll.OnChildPress(gameObject, isPressed);
		}

		void OnScroll(float delta) {
			panelControll.OnChildScroll(gameObject, delta);
		}

		void OnDrag(Vector2 delta) {
			panelControll.OnChildDrag(gameObject, delta);
		}

		public void OnSubmit(BaseEventData eventData) {
			OnSubmit();
		}

		public void OnPointerClick(PointerEventData eventData) {
			OnClick();
		}

		public void OnPointerDown(PointerEventData eventData) {
			OnPress(true);
		}

		public void OnPointerUp(PointerEventData eventData) {
			OnPress(false);
		}

		public void OnScroll(PointerEventData eventData) {
			// Only the vertical scroll delta is forwarded.
			OnScroll(eventData.scrollDelta.y);
		}

		public void OnDrag(PointerEventData eventData) {
			OnDrag(eventData.delta);
		}
	}
}

/*
 * Panel base that, in Awake, attaches a UiComponentControl to every Button beneath it, inactive
 * ones included, so each button's submit, click, press, scroll and drag events reach the OnChild*
 * overrides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public abstract class UiPanelControl : UIPanel {
		/// <summary>
		/// Shared by every forwarder of this panel to drop repeat clicks in the same frame.
		/// </summary>
		[HideInInspector]
		public float last_click_time = 0f;

		protected virtual void Awake() {
			AddRedirectComponentToAllChild(gameObject);
		}

		protected void AddRedirectComponentToChild(GameObject _parent) {
			// Only direct children are checked, not deeper descendants.
			for(int i = 0; i < _parent.transform.childCount; i++) {
				GameObject obj = _parent.transform.GetChild(i).gameObject;
				Button btn = obj.GetComponent<Button>();
				if(btn != null) {
					// Each call adds a fresh UiComponentControl without checking for one already
					// there, so a second call on the same buttons sends non-click events to the
					// panel twice.
					obj.AddComponent<UiComponentControl>().panelControll = this;
				}
			}
		}

		protected void AddRedirectComponentToAllChild(GameObject parent) {
			// Searches this panel's whole hierarchy, inactive objects included.
			foreach(var button in GetComponentsInChildren<Button>(true)) {
				button.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			}
		}

		/* メソッドのオーバーライドによるイベント処理呼び出し */
		public virtual void OnChildSubmit(GameObject component) {
		}

		public virtual void OnChildClick(GameObject component) {
		}

		public virtual void OnChildPress(GameObject component, bool isPressed) {
		}

		public virtual void OnChildScroll(GameObject component, float delta) {
		}

		public virtual void OnChildDrag(GameObject component, Vector2 delta) {
		}
	}
}

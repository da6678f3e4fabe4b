/*
 * Base for panels that handle back-key and focus requests; the bool each returns tells the caller
 * whether to stop handing that request to other panels.
 */
using UnityEngine;

namespace UGUI {
	public abstract class UIPanel : MonoBehaviour {
		protected UIPanel() { }

		/// <returns>Suppress other panel's OnBackKey</returns>
		public virtual bool OnBackKey() {
			return false;
		}

		/// <returns>Suppress other panel's SetFocus</returns>
		public virtual bool SetFocus(bool isOn) {
			// Focus toggles interactivity on a CanvasGroup, which is added when missing.
			this.CanvasGroup().interactable = isOn;
			return true;
		}

		public virtual void SelectFirstObject() { }
		public virtual void SelectCancelObject() { }
	}
}

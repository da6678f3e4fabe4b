/*
 * Stretches this RectTransform past its parent out to the full device screen, assuming the parent
 * matches the safe area, by turning the screen margins outside the safe area into anchors below 0
 * and above 1.
 */
using UnityEngine;

namespace UGUI {
	public class IgnoreSafeArea : MonoBehaviour {
		private void Awake() {
			RectTransform rect = this.RectTransform();
			Set();
		}

		public void Set() {
			RectTransform rect = this.RectTransform();
			var safe = ScreenResolution.safeArea;
			Vector2 anchorMin = safe.position;
			Vector2 anchorMax = safe.position + safe.size;
			// The margin is divided by the safe size; e.g. width 1000, safe x 50, width 900 gives
			// min.x = -50/900 ≈ -0.056 and max.x = 1 + 50/900 ≈ 1.056.
			anchorMin.x /= -safe.width;
			anchorMin.y /= -safe.height;
			anchorMax.x = 1f + (ScreenResolution.DeviceScreenWidth - anchorMax.x) / safe.width;
			anchorMax.y = 1f + (ScreenResolution.DeviceScreenHeight - anchorMax.y) / safe.height;

			// Any axis already anchored inside 0..1 keeps that anchor, so only edges pinned to the
			// parent's border are pushed out.
			if(rect.anchorMin.x > 0f) {
				anchorMin.x = rect.anchorMin.x;
			}
			if(rect.anchorMin.y > 0f) {
				anchorMin.y = rect.anchorMin.y;
			}
			if(rect.anchorMax.x < 1f) {
				anchorMax.x = rect.anchorMax.x;
			}
			if(rect.anchorMax.y < 1f) {
				anchorMax.y = rect.anchorMax.y;
			}
			rect.anchorMin = anchorMin;
			rect.anchorMax = anchorMax;
		}
	}
}

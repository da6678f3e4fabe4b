/*
 * Fits UI to the device safe area in two ways. SafeRect clamps an element's own anchors into the
 * normalized safe area. SafeRectCanvas instead enlarges the CanvasScaler reference resolution, so
 * the minimum canvas size fits inside the safe part of the screen. Both compute in Awake, and Set
 * can be called again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public class SafeRect : MonoBehaviour {
		private Vector2 defaultAnchorMin { get; set; }
		private Vector2 defaultAnchorMax { get; set; }

		/// <summary>
		/// Anchors are captured before the first Set so that every later Set clamps the authored
		/// anchors, not ones already clamped.
		/// </summary>
		private void Awake() {
			RectTransform rect = this.RectTransform();
			defaultAnchorMin = rect.anchorMin;
			defaultAnchorMax = rect.anchorMax;
			Set();
		}

		public void Set() {
			RectTransform rect = this.RectTransform();
			var safe = ScreenResolution.safeArea;
			Vector2 anchorMin = safe.position;
			Vector2 anchorMax = safe.position + safe.size;
			anchorMin.x /= ScreenResolution.DeviceScreenWidth;
			anchorMin.y /= ScreenResolution.DeviceScreenHeight;
			anchorMax.x /= ScreenResolution.DeviceScreenWidth;
			anchorMax.y /= ScreenResolution.DeviceScreenHeight;
			// A full-stretch element (0..1) ends up spanning exactly the safe min..max, while
			// anchors already inside the safe area are left unchanged.
			rect.anchorMin = new Vector2(Mathf.Clamp(defaultAnchorMin.x, anchorMin.x, anchorMax.x), Mathf.Clamp(defaultAnchorMin.y, anchorMin.y, anchorMax.y));
			rect.anchorMax = new Vector2(Mathf.Clamp(defaultAnchorMax.x, anchorMin.x, anchorMax.x), Mathf.Clamp(defaultAnchorMax.y, anchorMin.y, anchorMax.y));
		}
	}

	[RequireComponent(typeof(CanvasScaler))]
	public class SafeRectCanvas : MonoBehaviour {
		private void Awake() {
			Set();
		}

		public void Set() {
			var safe = ScreenResolution.safeArea;
			Vector2 safeMin = safe.position;
			Vector2 safeMax = safe.position + safe.size;
			safeMin.x /= ScreenResolution.DeviceScreenWidth;
			safeMin.y /= ScreenResolution.DeviceScreenHeight;
			safeMax.x /= ScreenResolution.DeviceScreenWidth;
			safeMax.y /= ScreenResolution.DeviceScreenHeight;
			var min2 = UIUtil.minCanvasSize.x / UIUtil.minCanvasSize.y;
			var max2 = ScreenResolution.DeviceScreenWidth / (float)ScreenResolution.DeviceScreenHeight;
			// The device is narrower than the minimum canvas aspect when min2 > max2, so width
			// limits and the safe width fraction is used, otherwise the height fraction; e.g. a
			// safe height fraction of 0.9 gives scale ≈ 1.11.
			var scale = 1f / ((min2) > max2 ? safeMax.x - safeMin.x : safeMax.y - safeMin.y);
			GetComponent<CanvasScaler>().referenceResolution = UIUtil.minCanvasSize * scale;
		}
	}

}

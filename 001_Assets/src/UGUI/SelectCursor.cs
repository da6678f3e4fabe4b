/*
 * Cursor overlay that tracks the selected Selectable, resizes to cover the target's on-screen
 * rectangle, and nudges the enclosing ScrollRect so the target stays inside its viewport.
 * SetTarget caches the target's ScrollRect and Canvas and does the first fit. Update refits only
 * when the target's world position changes, and hides the cursor once the target is gone, inactive
 * or not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
	public class SelectCursor : MonoBehaviour {
		[SerializeField] private GameObject _verticalScrollIcon;
		[SerializeField] private GameObject _horizontalScrollIcon;

		private GameObject verticalScrollIcon {
			get { return _verticalScrollIcon; }
		}

		private GameObject horizontalScrollIcon {
			get { return _horizontalScrollIcon; }
		}

		private Selectable targetSelectable;
		/// <summary>
		/// World position of the target at the last fit; Update compares against it to skip
		/// refitting when nothing moved.
		/// </summary>
		private Vector3 cachedPosition;
		private Canvas cachedCanvas;
		private ScrollRect cachedScrollRect;

		public GameObject selectObject {
			get { return targetSelectable ? targetSelectable.gameObject : null; }
		}

		private bool isActive {
			get {
				return targetSelectable && targetSelectable.IsActive() && targetSelectable.IsInteractable();
			}
		}

		public static SelectCursor Create() {
			var cursor = UIUtil.CreateUI<SelectCursor>("UGUI/Common/SelectCursor", CanvasManager.Layer.TapEffect);
			cursor.gameObject.SetActive(false);
			return cursor;
		}

		public void SetTarget(GameObject obj) {
			// A null object or one without a Selectable leaves targetSelectable null, so isActive
			// is false and the cursor hides.
			targetSelectable = obj ? obj.GetComponent<Selectable>() : null;

			if(isActive) {
				// The ScrollRect and Canvas are looked up once per SetTarget, so a target
				// re-parented into another hierarchy needs SetTarget again.
				cachedScrollRect = obj.GetComponentInParent<ScrollRect>();
				cachedCanvas = selectObject.GetComponentInParent<Canvas>();
				FitTarget(selectObject);
				gameObject.SetActive(true);
			} else {
				gameObject.SetActive(false);
			}
		}

		private void Update() {
			if(isActive) {
				if(cachedPosition != selectObject.transform.position) {
					FitTarget(selectObject);
				}
			} else {
				gameObject.SetActive(false);
			}
		}

		private void FitTarget(GameObject selectObject) {
			cachedPosition = selectObject.transform.position;
			// Only a ScreenSpaceCamera canvas supplies its camera for projecting corners;
			// otherwise null is passed, which RectTransformUtility treats as screen-space overlay.
			var camera = cachedCanvas && cachedCanvas.renderMode == RenderMode.ScreenSpaceCamera ? cachedCanvas.worldCamera : null;
			var rect = this.RectTransform();
			var corners = new Vector3[4];
			selectObject.RectTransform().GetWorldCorners(corners);
			var leftBottom = RectTransformUtility.WorldToScreenPoint(camera, corners[0]);
			var rightTop = RectTransformUtility.WorldToScreenPoint(camera, corners[2]);
			var size = rightTop - leftBottom;
			var screenCenter = leftBottom + size * 0.5f;
			var pos = Vector2.zero;
			// The center is taken before the absolute value, so a mirrored target still gets a
			// positive cursor size at the right spot.
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rect.parent as RectTransform, screenCenter, null, out pos);
			// The size is in screen pixels, so it is converted to canvas units with the canvas
			// manager's scale.
			rect.sizeDelta = size * CanvasManager.instance.screenToCanvasScale;
			rect.anchoredPosition = pos;
			ScrollTarget(camera, leftBottom, rightTop);
		}

		/// <summary>
		/// Scrolls by the amount the target sticks out of the viewport, divided by the scrollable
		/// range (content size minus viewport size); e.g. 30 out on the left with a range of 600
		/// lowers horizontalNormalizedPosition by 0.05.
		/// </summary>
		private void ScrollTarget(Camera camera, Vector2 corner0, Vector2 corner2) {
			if(!cachedScrollRect) {
				return;
			}
			var viewport = cachedScrollRect.viewport ? cachedScrollRect.viewport : cachedScrollRect.RectTransform();
			var viewportSize = viewport.Size();
			var corners = new Vector3[4];
			viewport.GetWorldCorners(corners);
			var leftBottom = RectTransformUtility.WorldToScreenPoint(camera, corners[0]);
			var rightTop = RectTransformUtility.WorldToScreenPoint(camera, corners[2]);
			var size = new Vector2(cachedScrollRect.content.sizeDelta.x - viewportSize.x, cachedScrollRect.content.sizeDelta.y - viewportSize.y);
			// The size check skips axes whose content fits in the viewport, which also avoids
			// dividing by zero.
			if(cachedScrollRect.horizontal && size.x > 0f) {
				if(corner0.x < leftBottom.x) {
					cachedScrollRect.horizontalNormalizedPosition += (corner0.x - leftBottom.x) / size.x;
				} else if(corner2.x > rightTop.x) {
					cachedScrollRect.horizontalNormalizedPosition += (corner2.x - rightTop.x) / size.x;
				}
			}
			if(cachedScrollRect.vertical && size.y > 0f) {
				if(corner0.y < leftBottom.y) {
					cachedScrollRect.verticalNormalizedPosition += (corner0.y - leftBottom.y) / size.y;
				} else if(corner2.y > rightTop.y) {
					cachedScrollRect.verticalNormalizedPosition += (corner2.y - rightTop.y) / size.y;
				}
			}
		}
	}
}

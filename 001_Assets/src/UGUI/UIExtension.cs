/*
 * Extension helpers for UGUI. They fetch components or add them when missing, set a single vector
 * or colour field, and resolve a RectTransform's real size through its anchored ancestors. They
 * also turn a sprite's rect into normalized UVs and call event handlers on ancestors.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UGUI {
	public static class UIExtension {
		public static CanvasGroup CanvasGroup(this Component com) {
			return com.GetOrAddComponent<CanvasGroup>();
		}

		public static CanvasGroup CanvasGroup(this GameObject obj) {
			return obj.GetOrAddComponent<CanvasGroup>();
		}

		public static RectTransform RectTransform(this Component com) {
			return com.GetOrAddComponent<RectTransform>();
		}

		public static RectTransform RectTransform(this GameObject obj) {
			return obj.GetOrAddComponent<RectTransform>();
		}

		public static T GetOrAddComponent<T>(this GameObject obj) where T : Component {
			T com = obj.GetComponent<T>();
			// Unity's bool check treats a destroyed component as missing, so a fresh one is added.
			if(!com) {
				com = obj.AddComponent<T>();
			}
			return com;
		}

		public static T GetOrAddComponent<T>(this Component com) where T : Component {
			T com2 = com.GetComponent<T>();
			if(!com2) {
				com2 = com.gameObject.AddComponent<T>();
			}
			return com2;
		}

		public static void SetAlpha(this Graphic graphic, float alpha) {
			// Color is a struct, so it is copied, changed and assigned back; the same pattern is
			// used by the anchor, size and position setters below.
			var color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}

		public static Vector2 Size(this RectTransform rectTransform) {
			return SizeInternal(rectTransform, true, true);
		}

		/// <summary>
		/// Size is sizeDelta plus the parent's size times the anchor span, per axis, found
		/// recursively; e.g. sizeDelta.x -20, anchors 0..1, parent width 300 gives width 280.
		/// </summary>
		private static Vector2 SizeInternal(this RectTransform rectTransform, bool checkX, bool checkY) {
			var size = rectTransform.sizeDelta;
			var anchorSize = rectTransform.anchorMax - rectTransform.anchorMin;
			// An axis with equal min and max anchors has a fixed size, so it stops recursing and
			// its sizeDelta is the answer.
			checkX &= anchorSize.x != 0f;
			checkY &= anchorSize.y != 0f;
			if(checkX || checkY) {
				// The parent is asked only about stretched axes; for other axes the parent's value
				// is multiplied by a zero span and adds nothing.
				var parentSize = (rectTransform.parent).RectTransform().SizeInternal(checkX, checkY);
				parentSize.x *= anchorSize.x;
				parentSize.y *= anchorSize.y;
				size += parentSize;
			}
			return size;
		}

		public static void SetSizeDeltaX(this RectTransform rectTransform, float x) {
			var size = rectTransform.sizeDelta;
			size.x = x;
			rectTransform.sizeDelta = size;
		}

		public static void SetSizeDeltaY(this RectTransform rectTransform, float y) {
			var size = rectTransform.sizeDelta;
			size.y = y;
			rectTransform.sizeDelta = size;
		}

		public static void SetAnchorMinX(this RectTransform rectTransform, float x) {
			var vec = rectTransform.anchorMin;
			vec.x = x;
			rectTransform.anchorMin = vec;
		}

		public static void SetAnchorMinY(this RectTransform rectTransform, float y) {
			var vec = rectTransform.anchorMin;
			vec.y = y;
			rectTransform.anchorMin = vec;
		}

		public static void SetAnchorMaxX(this RectTransform rectTransform, float x) {
			var vec = rectTransform.anchorMax;
			vec.x = x;
			rectTransform.anchorMax = vec;
		}

		public static void SetAnchorMaxY(this RectTransform rectTransform, float y) {
			var vec = rectTransform.anchorMax;
			vec.y = y;
			rectTransform.anchorMax = vec;
		}

		public static void SetAnchoredPosX(this RectTransform rectTransform, float x) {
			var vec = rectTransform.anchoredPosition;
			vec.x = x;
			rectTransform.anchoredPosition = vec;
		}

		public static void SetAnchoredPosY(this RectTransform rectTransform, float y) {
			var vec = rectTransform.anchoredPosition;
			vec.y = y;
			rectTransform.anchoredPosition = vec;
		}

		/// <summary>
		/// Divides the sprite's texture rect by the texture size to get 0..1 UVs; e.g. rect
		/// (64,0,128,128) on 256x256 gives (0.25,0,0.5,0.5).
		/// </summary>
		public static Rect GetNGUITextureUVRect(this Sprite sprite) {
			var rect = sprite.textureRect;
			var width = sprite.texture.width;
			var height = sprite.texture.height;
			rect.x /= width;
			rect.y /= height;
			rect.width /= width;
			rect.height /= height;
			return rect;
		}

		public static void DoParentEventSystemHandler<T>(this Transform self, System.Action<T> action) where T : IEventSystemHandler {
			// Starting at the parent skips handlers on the object itself and reaches only the
			// parent and its ancestors.
			var t0 = self.transform.parent;
			foreach(var handler in t0.GetComponentsInParent<T>()) {
				action(handler);
			}
		}
	}
}

// Stand-in for NGUI's UIDraggablePanel (scrolls the widgets of a clipped panel: the panel moves one way, its clip window the other).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	UIPanel mPanel;
	UIScrollBar mListening;
	bool mIgnoreCallbacks;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// Bounds of the widgets under the panel, in the panel's local space.
	public Bounds bounds { get { return UIWidget.CalculateRelativeBounds(transform, transform); } }

	// Whether the content is taller than the clip window.
	public bool shouldMoveVertically
	{
		get
		{
			Vector2 half;
			return ClipHalfSize(out half) && bounds.size.y > half.y * 2f;
		}
	}

	void Start()
	{
		Listen();
		UpdateScrollbars(true);
	}

	void Listen()
	{
		if (mListening == verticalScrollBar) return;
		if (mListening != null) mListening.onChange -= OnVerticalBar;
		mListening = verticalScrollBar;
		if (mListening != null) mListening.onChange += OnVerticalBar;
	}

	void OnVerticalBar(UIScrollBar bar)
	{
		if (mIgnoreCallbacks || !shouldMoveVertically) return;
		SetDragAmount(CurrentAmount().x, bar.scrollValue, false);
	}

	// Half the size of the clip window (less the soft edge); false when the panel does not clip.
	bool ClipHalfSize(out Vector2 half)
	{
		half = Vector2.zero;
		UIPanel p = panel;
		if (p == null || p.clipping == UIDrawCall.Clipping.None) return false;
		Vector4 cr = p.clipRange;
		half = new Vector2(cr.z * 0.5f, cr.w * 0.5f);
		if (p.clipping == UIDrawCall.Clipping.SoftClip) half -= p.clipSoftness;
		half = Vector2.Max(half, Vector2.zero);
		return true;
	}

	// Clip centre that shows the content's left (x = 0) .. right (x = 1) and top (y = 0) .. bottom (y = 1).
	Vector2 CenterAt(Bounds b, Vector2 half, float x, float y)
	{
		return new Vector2(Mathf.Lerp(b.min.x + half.x, b.max.x - half.x, x), Mathf.Lerp(b.max.y - half.y, b.min.y + half.y, y));
	}

	Vector2 CurrentAmount()
	{
		Vector2 half;
		if (!ClipHalfSize(out half)) return Vector2.zero;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float rangeX = (b.max.x - half.x) - (b.min.x + half.x);
		float rangeY = (b.max.y - half.y) - (b.min.y + half.y);
		float x = rangeX > 0f ? (cr.x - (b.min.x + half.x)) / rangeX : 0f;
		float y = rangeY > 0f ? ((b.max.y - half.y) - cr.y) / rangeY : 0f;
		return new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}

	// Moves the content by the offset, keeping the clip window where it is on screen.
	void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	// Scrolls so that the clip window shows the content at the given fractions (0..1) of its scrollable range.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector2 half;
		if (!ClipHalfSize(out half)) return;
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return;
		Vector4 cr = panel.clipRange;
		Vector2 target = CenterAt(b, half, x, y);
		MoveRelative(new Vector3(cr.x - target.x, cr.y - target.y, 0f));
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
		UpdateScrollbars(true);
	}

	public void DisableSpring()
	{
		SpringPanel sp = NGUITools.Find<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
	}

	// Brings the content back inside the clip window (the top-left when it is smaller); at once, or by a spring.
	public bool RestrictWithinBounds(bool instant)
	{
		Vector2 half;
		if (!ClipHalfSize(out half)) return false;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		Vector2 target = new Vector2(cr.x, cr.y);
		if (b.size.x > half.x * 2f) target.x = Mathf.Clamp(cr.x, b.min.x + half.x, b.max.x - half.x);
		else target.x = b.min.x + half.x;
		if (b.size.y > half.y * 2f) target.y = Mathf.Clamp(cr.y, b.min.y + half.y, b.max.y - half.y);
		else target.y = b.max.y - half.y;
		Vector3 relative = new Vector3(cr.x - target.x, cr.y - target.y, 0f);
		if (relative.sqrMagnitude < 1e-6f) return false;
		if (instant) MoveRelative(relative);
		else SpringPanel.Begin(gameObject, transform.localPosition + relative, 13f);
		return true;
	}

	// A turn of the mouse wheel: scrolls up (positive) or down by a quarter of the clip window per unit.
	public void Scroll(float delta)
	{
		DisableSpring();
		Vector2 half;
		if (delta == 0f || !ClipHalfSize(out half) || !shouldMoveVertically) return;
		MoveRelative(new Vector3(0f, -delta * half.y * 0.5f, 0f));
		RestrictWithinBounds(true);
		UpdateScrollbars(false);
	}

	// Sets the scroll bar's size and value from the content and the clip window.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		Listen();
		if (verticalScrollBar == null) return;
		Vector2 half;
		float size = 1f;
		if (ClipHalfSize(out half))
		{
			float height = bounds.size.y;
			if (height > 0f) size = Mathf.Clamp01(half.y * 2f / height);
		}
		mIgnoreCallbacks = true;
		verticalScrollBar.barSize = size;
		verticalScrollBar.scrollValue = size < 1f ? CurrentAmount().y : 0f;
		mIgnoreCallbacks = false;
	}
}

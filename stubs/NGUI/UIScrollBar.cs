// Stand-in for NGUI's UIScrollBar (a value 0..1 and a bar size; the foreground sprite is placed over the background).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] UISprite mBG;
	[SerializeField] UISprite mFG;
	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	// Told when the value changes (the draggable panel listens).
	internal System.Action<UIScrollBar> onChange;

	public UISprite background { get { return mBG; } }
	public UISprite foreground { get { return mFG; } }

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll == val) return;
			mScroll = val;
			ForceUpdate();
			if (onChange != null) onChange(this);
		}
	}

	// Share of the whole that the bar shows (0..1).
	public float barSize
	{
		get { return mSize; }
		internal set
		{
			float val = Mathf.Clamp01(value);
			if (mSize == val) return;
			mSize = val;
			ForceUpdate();
		}
	}

	// Sizes the foreground to barSize of the background and moves it along the background's long side by scrollValue.
	public void ForceUpdate()
	{
		if (mBG == null || mFG == null) return;
		Transform bg = mBG.transform, fg = mFG.transform;
		Vector3 bgScale = bg.localScale, fgScale = fg.localScale;
		Vector3 bgPos = bg.localPosition, fgPos = fg.localPosition;
		Vector2 bgPivot = mBG.pivotOffset, fgPivot = mFG.pivotOffset;
		if (bgScale.y >= bgScale.x)
		{
			fgScale.y = bgScale.y * mSize;
			float top = bgPos.y + bgPivot.y * bgScale.y - (bgScale.y - fgScale.y) * mScroll;
			fgPos.y = top - fgPivot.y * fgScale.y;
		}
		else
		{
			fgScale.x = bgScale.x * mSize;
			float left = bgPos.x - bgPivot.x * bgScale.x + (bgScale.x - fgScale.x) * mScroll;
			fgPos.x = left + fgPivot.x * fgScale.x;
		}
		fg.localScale = fgScale;
		fg.localPosition = fgPos;
	}
}

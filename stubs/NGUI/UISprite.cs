// Stand-in for NGUI's UISprite, UISlicedSprite and UIFilledSprite (a sprite of an atlas by name; nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName;
	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public virtual Type type { get { return mType; } set { mType = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// A simple or filled sprite takes the pixel size of its atlas sprite; others are only snapped.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sp != null && (type == Type.Simple || type == Type.Filled))
		{
			Rect r = mAtlas.ToPixels(sp.outer);
			Transform t = transform;
			t.localScale = new Vector3(Mathf.Round(Mathf.Abs(r.width)), Mathf.Round(Mathf.Abs(r.height)), t.localScale.z);
		}
		base.MakePixelPerfect();
	}
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}

public class UIFilledSprite : UISprite
{
	public override Type type { get { return Type.Filled; } }
}

// Stand-in for NGUI's UIWidget (base of sprites, labels and textures: colour, depth, pivot; nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	// Size before the transform's scale (in NGUI 2 a widget's scale is its size in pixels).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Snaps position and scale to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), scale.z);
	}

	// Where the pivot sits, as a fraction of the size from the top-left corner (y grows downwards).
	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	// Bounds of the active widgets under content, in the local space of relativeTo.
	internal static Bounds CalculateRelativeBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			if (!w.enabled) continue;
			Vector2 size = w.relativeSize;
			Vector2 po = w.pivotOffset;
			float left = -po.x * size.x, top = po.y * size.y;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(left + ((i & 1) != 0 ? size.x : 0f), top - ((i & 2) != 0 ? size.y : 0f), 0f);
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		Bounds b = new Bounds(min, Vector3.zero);
		b.SetMinMax(min, max);
		return b;
	}
}

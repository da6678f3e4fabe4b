// Stand-in for NGUI's SpringPanel (eases a draggable panel to a target position, moving its clip window with it).
using UnityEngine;

public class SpringPanel : IgnoreTimeScale
{
	Vector3 mTarget;
	float mStrength = 10f;
	bool mBegun;

	internal static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.Find<SpringPanel>(go);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.mTarget = pos;
		sp.mStrength = strength;
		sp.mBegun = true;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (!mBegun) return;
		float delta = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, mTarget, 1f - (float)System.Math.Exp(-mStrength * delta));
		if ((after - mTarget).sqrMagnitude < 0.0001f)
		{
			after = mTarget;
			enabled = false;
		}
		t.localPosition = after;
		UIPanel p = NGUITools.Find<UIPanel>(gameObject);
		if (p != null)
		{
			Vector4 cr = p.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			p.clipRange = cr;
		}
	}
}

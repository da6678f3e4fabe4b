// Stand-in for NGUI's UIButtonColor and UIButton (a button's colour on its target widget, and whether it can be clicked).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	// The object whose widget takes the colour (this object when not set).
	[SerializeField] GameObject tweenTarget;

	Color mColor;
	bool mInitDone;

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = NGUITools.Find<UIWidget>(tweenTarget);
		mColor = w != null ? w.color : Color.white;
	}

	// The colour the target shows at rest.
	public Color defaultColor
	{
		get { Init(); return mColor; }
		set { Init(); mColor = value; }
	}

	// Stops any colour change and shows the given colour at once.
	public void Cancel(Color color)
	{
		SetColor(color);
	}

	protected void SetColor(Color color)
	{
		Init();
		UIWidget w = NGUITools.Find<UIWidget>(tweenTarget);
		if (w != null) w.color = color;
	}
}

public class UIButton : UIButtonColor
{
	[SerializeField] Color disabledColor = Color.grey;

	bool mEnabled = true;

	// Whether the button reacts: its collider is on (without a collider, a flag of its own).
	public bool isEnabled
	{
		get
		{
			Collider col = NGUITools.Find<Collider>(gameObject);
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = NGUITools.Find<Collider>(gameObject);
			if (col != null) col.enabled = value;
			else mEnabled = value;
			UpdateColor(value, false);
		}
	}

	// Shows the default colour when enabled, the disabled colour otherwise (the change is always immediate here).
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		SetColor(shouldBeEnabled ? defaultColor : disabledColor);
	}
}

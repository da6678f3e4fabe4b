// Stand-in for NGUI's UITweener (a tween run by the frame loop: factor 0..1 over duration, played forwards or backwards).
using UnityEngine;

public class UITweener : IgnoreTimeScale
{
	public enum Style { Once, Loop, PingPong }

	public delegate void OnFinished(UITweener tween);

	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float duration = 1f;
	// Called when a Once tween reaches its end.
	public OnFinished onFinished;
	// Sent the message callWhenFinished (with this tween) when a Once tween reaches its end.
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	float mDirection = 1f;

	float amountPerDelta { get { return duration > 0f ? 1f / duration : 1000f; } }

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		mFactor += amountPerDelta * mDirection * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null) onFinished(this);
			NGUITools.Send(eventReceiver, callWhenFinished, this);
		}
		else Sample(mFactor, false);
	}

	// Applies the tween at the factor (0..1) through the animation curve.
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (animationCurve != null) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Plays backwards when past the start, forwards otherwise.
	public void Toggle()
	{
		Play(!(mFactor > 0f));
	}

	// Goes back to the start of the current direction and applies it.
	public void Reset(bool isFinished = false)
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, isFinished);
	}

	// What the tween changes at the factor (a plain UITweener changes nothing).
	protected virtual void OnUpdate(float factor, bool isFinished) { }

	// Gets or adds the tween on the object and starts it from the beginning.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Find<T>(go);
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	// The widget the colour and alpha tweens act on.
	internal UIWidget FindWidget()
	{
		return NGUITools.Find<UIWidget>(gameObject);
	}
}

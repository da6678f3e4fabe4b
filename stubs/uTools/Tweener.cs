// Stand-in for uTools' Tweener (uTools, uGUI tween library): the base of the tweens; Update advances the tween by the frame time and fires onFinished at the end.
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	public class Tweener : MonoBehaviour
	{
		public enum Style { Once, Loop, PingPong }

		public Style style = Style.Once;
		public float duration = 1f;
		public float delay;
		public bool ignoreTimeScale = true;
		public UnityEvent onFinished = new UnityEvent();

		private float factor;
		private int direction = 1;
		private float delayLeft;

		public void PlayForward()
		{
			Play(true);
		}

		public void PlayReverse()
		{
			Play(false);
		}

		public void Play(bool forward)
		{
			direction = forward ? 1 : -1;
			delayLeft = delay;
			enabled = true;
		}

		// Back to the start of the current direction, showing that end.
		public void ResetToBeginning()
		{
			delayLeft = delay;
			Sample(direction > 0 ? 0f : 1f, false);
		}

		// Shows the tween at a point between from (0) and to (1); playing goes on from there.
		public void Sample(float factor, bool isFinished)
		{
			this.factor = Mathf.Clamp01(factor);
			OnUpdate(this.factor);
		}

		protected virtual void OnUpdate(float factor)
		{
		}

		protected static T Begin<T>(GameObject go, float duration, float delay) where T : Tweener
		{
			T tween = go.GetComponent<T>();
			if (tween == null)
				tween = go.AddComponent<T>();
			tween.duration = duration;
			tween.delay = delay;
			tween.direction = 1;
			tween.enabled = true;
			return tween;
		}

		protected virtual void Update()
		{
			float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (delayLeft > 0f)
			{
				delayLeft -= delta;
				if (delayLeft > 0f)
					return;
				delta = -delayLeft;
				delayLeft = 0f;
			}
			float next = factor + (duration > 0f ? delta / duration : 1f) * direction;
			if (style == Style.Loop && (next > 1f || next < 0f))
			{
				next -= Mathf.Floor(next);
			}
			else if (style == Style.PingPong && (next > 1f || next < 0f))
			{
				next = next > 1f ? 2f - next : -next;
				direction = -direction;
			}
			else if (style == Style.Once && (direction > 0 ? next >= 1f : next <= 0f))
			{
				Sample(next, true);
				enabled = false;
				onFinished.Invoke();
				return;
			}
			Sample(next, false);
		}
	}
}

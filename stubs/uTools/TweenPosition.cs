// Stand-in for uTools' TweenPosition (uTools): moves its RectTransform's anchored position (or its local position).
using UnityEngine;

namespace uTools
{
	public class TweenPosition : Tweener
	{
		public Vector3 from;
		public Vector3 to;

		public static TweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			TweenPosition tween = Begin<TweenPosition>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.ResetToBeginning();
			return tween;
		}

		protected override void OnUpdate(float factor)
		{
			Vector3 position = Vector3.Lerp(from, to, factor);
			RectTransform rect = transform as RectTransform;
			if (rect != null)
				rect.anchoredPosition3D = position;
			else
				transform.localPosition = position;
		}
	}
}

// Stand-in for uTools' TweenScale (uTools): scales its transform.
using UnityEngine;

namespace uTools
{
	public class TweenScale : Tweener
	{
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		public static TweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			TweenScale tween = Begin<TweenScale>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.ResetToBeginning();
			return tween;
		}

		protected override void OnUpdate(float factor)
		{
			transform.localScale = Vector3.Lerp(from, to, factor);
		}
	}
}

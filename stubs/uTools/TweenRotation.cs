// Stand-in for uTools' TweenRotation (uTools): turns its transform between two sets of Euler angles.
using UnityEngine;

namespace uTools
{
	public class TweenRotation : Tweener
	{
		public Vector3 from;
		public Vector3 to;

		public static TweenRotation Begin(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f)
		{
			TweenRotation tween = Begin<TweenRotation>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.ResetToBeginning();
			return tween;
		}

		protected override void OnUpdate(float factor)
		{
			transform.localEulerAngles = Vector3.Lerp(from, to, factor);
		}
	}
}

// Stand-in for uTools' TweenAlpha (uTools): fades the CanvasGroup or the Graphic of its object.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class TweenAlpha : Tweener
	{
		public float from = 1f;
		public float to = 1f;

		public static TweenAlpha Begin(GameObject go, float from, float to, float duration, float delay = 0f)
		{
			TweenAlpha tween = Begin<TweenAlpha>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.ResetToBeginning();
			return tween;
		}

		protected override void OnUpdate(float factor)
		{
			float alpha = Mathf.Lerp(from, to, factor);
			CanvasGroup group = GetComponent<CanvasGroup>();
			if (group != null)
			{
				group.alpha = alpha;
				return;
			}
			Graphic graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				Color color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}
	}
}

// Stand-in for a uTools tint tween (uTools): moves a color from one value to another and sets it as its renderer's tint color.
using UnityEngine;

namespace uTools
{
	public class TweenTintColor : Tweener
	{
		public Color from = Color.white;
		public Color to = Color.white;

		public Color value { get; private set; }

		protected override void OnUpdate(float factor)
		{
			value = Color.Lerp(from, to, factor);
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null)
				renderer.material.SetColor("_TintColor", value);
		}
	}
}

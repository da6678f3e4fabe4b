// Stand-in for a uTools layout tween (uTools): moves a layout width from one value to another (held in value; the uGUI stand-in's LayoutElement has no preferredWidth to set).
using UnityEngine;

namespace uTools
{
	public class TweenLayoutElement : Tweener
	{
		public float from;
		public float to;

		public float value { get; private set; }

		protected override void OnUpdate(float factor)
		{
			value = Mathf.Lerp(from, to, factor);
		}
	}
}

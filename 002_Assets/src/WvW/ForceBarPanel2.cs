/*
 * Scales three faction bars so the highest rate fills the base width and the others shrink in
 * proportion, never below a scale of 1.
 */
using UnityEngine;

namespace WvW
{
	public class ForceBarPanel2 : WvWForceBarPanel
	{
		public override void Init()
		{
			base.Init();

			// The red bar's starting X scale becomes the full width for whichever faction leads.
			BarSizeX = RedBar.transform.localScale.x;
		}

		/// <summary>
		/// Sets the force.
		/// </summary>
		/// <param name="red_rate">赤陣営の比.</param>
		/// <param name="blue_rate">青陣営の比.</param>
		/// <param name="green_rate">緑陣営の比.</param>
		public override void SetForce(float red_rate,float blue_rate,float green_rate)
		{
			//三国最大ポイントを比の上限値に設定
			float max = Mathf.Max(red_rate,blue_rate,green_rate);

			//各陣営バーのスケールを最大ポイントに対する自分のポイントの比に変更
			RedBar.transform.SetLocalScaleX( Mathf.Max((red_rate / max) * BarSizeX, 1) );
			// For example, rates 50, 100 and 25 with BarSizeX 200 give widths 100, 200 and 50.
			Bluebar.transform.SetLocalScaleX( Mathf.Max((blue_rate / max) * BarSizeX, 1) );
			GreenBar.transform.SetLocalScaleX( Mathf.Max((green_rate / max) * BarSizeX, 1) );
		}
	}
}

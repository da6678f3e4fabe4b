// Stand-in for NGUI's IgnoreTimeScale (base of the animated components: a frame delta that can ignore Time.timeScale).
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	// Whether the animation keeps running while the game's time is scaled (or paused).
	[SerializeField] protected bool mIgnoreTimeScale = true;

	protected float UpdateRealTimeDelta()
	{
		return mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
	}
}

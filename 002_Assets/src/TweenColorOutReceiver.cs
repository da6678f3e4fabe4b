/*
 * Receives a UITweener's finish callback in End. The first finish starts a hold of stillTime
 * seconds, which RestartStillTime can restart. Update then plays the tween in reverse and marks
 * the object as out. The next finish destroys this object or its parent, depending on the flags.
 */
using UnityEngine;

public class TweenColorOutReceiver : MonoBehaviour
{
	public bool endToDestroy;			// 確定アクション(Tween終了時にDestroyする)
	public bool endToDestroyParent;		// 確定アクション(Tween終了時に親Destroyする)

	public float stillTime;				// Tween待機

	bool isStill;
	bool isOut;

	public float stillStartTime;
	private UITweener callingTweener;

	public void End(UITweener tweener)
	{
		callingTweener = tweener;

		if (isOut)
		{
			if (endToDestroyParent)
			{
				Destroy(transform.parent.gameObject);
			}
			else if (endToDestroy)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if (!isStill)
			{
				isStill = true;
				stillStartTime = Time.time;
			}
		}
	}

	/// <summary>
	/// タイマー再開始(mainViewtoShroud)
	/// </summary>
	public void RestartStillTime()
	{
		if (isStill)
		{
			stillStartTime = Time.time;
		}
	}

	public bool IsOut()
	{
		return isOut;
	}

	void Update()
	{
		if (!isOut)
		{
			if (isStill)
			{
				// A negative stillTime keeps the hold going indefinitely.
				if (stillTime >= 0)
				{
					if (stillStartTime + stillTime < Time.time)
					{
						isStill = false;
						isOut = true;
						callingTweener.Play(false);
					}
				}
			}
		}
	}
}

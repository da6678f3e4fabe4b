/*
 * Detects single taps from touches, or from a left mouse release on non-touch devices, with all
 * state held in static fields. OnUpdate must run once per frame. It gives each new touch a free
 * slot. When a tracked touch ends or vanishes, it records a tap if the touch lasted under tapSpeed
 * seconds and moved under tapDist pixels. GetTapPosition reads that result, and GetTapObject
 * raycasts it from the main camera.
 */
using UnityEngine;

public class TapManager
{
	static float tapSpeed = 1f;
	static float tapDist = 30f; 

	/// <summary>
	/// These are parallel arrays indexed by slot. A finger id of -1 marks a free slot, so at most
	/// ten touches are tracked at once.
	/// </summary>
	static int[]	tapStartFingerIds;
	static float[]	tapStartTimes;
	static Vector2[]	tapStartPoss;

	static Vector2[]	tapUpdatePoss;

	static bool isTaped = false;
	static Vector2 tapPos;

	static TapManager()
	{
		tapStartFingerIds = new int[10];
		tapStartTimes = new float[10];
		tapStartPoss = new Vector2[10];
		tapUpdatePoss = new Vector2[10];
		for (int i = 0; i < tapStartFingerIds.Length; i++)
		{
			tapStartFingerIds[i] = -1;
		}
	}

	//Updateの中でこのメソッドを呼ぶ
	public static void OnUpdate()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			var touch = Input.GetTouch(i);
			//初めて触ったところ。
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				var isContains = ContainsFingerId(touch.fingerId);
				if (!isContains)
				{
					// When all ten slots are taken, the touch is not tracked and can never produce
					// a tap.
					for(int j=0; j<tapStartFingerIds.Length; j++)
					{
						if(tapStartFingerIds[j]<0)
						{
							tapStartFingerIds[j] = touch.fingerId;
							tapStartTimes[j] = Time.time;
							tapStartPoss[j] = touch.position;
							tapUpdatePoss[j] = touch.position;
							break;
						}
					}
				}
			}
		}

		//接続が途切れた場合とかのため
		isTaped = false;
		// A tracked finger that is missing from Input's touches counts as lifted, and its last
		// seen position is used.
		for (int i = 0; i < tapStartFingerIds.Length; i++)
		{
			if (tapStartFingerIds[i] >= 0)
			{
				bool isStillTouched = false;
				for (int j = 0; j < Input.touchCount; j++)
				{
					var touch = Input.GetTouch(j);
					if (touch.fingerId == tapStartFingerIds[i])
					{
						tapUpdatePoss[i] = touch.position;
						if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
						{
							isStillTouched = true;
						}
						break;
					}
				}

				if (!isStillTouched)
				{
					if (!isTaped)
					{
						// Only the first qualifying slot in a frame sets tapPos. Example: a touch
						// starts at t=2.0 at (100,100) and ends at t=2.4 at (110,105); 2.4 < 3.0
						// and the distance is about 11.2 < 30, so it is a tap.
						if (Time.time < tapStartTimes[i] + tapSpeed && Vector2.Distance(tapStartPoss[i], tapUpdatePoss[i]) < tapDist)
						{
							tapPos = tapUpdatePoss[i];
							isTaped = true;
						}
					}
					tapStartFingerIds[i] = -1;
				}
			}
		}

	}

	//指定したfidに一致する{fingerId}が含まれているかどうか調べる
	static bool ContainsFingerId(int fid)
	{
		for (int i = 0; i < tapStartFingerIds.Length; i++)
		{
			if (tapStartFingerIds[i] == fid) return true;
		}
		return false;
	}

	public static bool GetTapPosition(out Vector2 pos)
	{
		if (CommonUtilBase.IsTouchDevice)
		{
			pos = tapPos;
			return isTaped;
		}

		// Mouse taps skip the duration and distance checks.
		if (Input.GetMouseButtonUp(0))
		{
			pos = Input.mousePosition;
			return true;
		}
		pos = Vector2.zero;
		return false;
	}

	public static void Reset()
	{
		isTaped = false;
		for (int i = 0; i < tapStartFingerIds.Length; i++)
		{
			tapStartFingerIds[i] = -1;
		}
	}
	
	public static GameObject GetTapObject(float distance, System.Predicate<GameObject> dst)
	{
		Vector2 pos;
		if (GetTapPosition(out pos))
		{
			var camera = Camera.main;
			var ray = camera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));

			// Returns the first hit, in array order, whose GameObject passes dst. Returns null
			// when there is no tap or no match.
			RaycastHit[] hits = Physics.RaycastAll(ray, distance);
			foreach (RaycastHit raycastHit in hits)
			{
				if (raycastHit.transform != null && dst(raycastHit.transform.gameObject))
				{
					return raycastHit.transform.gameObject;
				}
			}
		}
		return null;
	}
}

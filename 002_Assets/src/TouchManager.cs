/*
 * Keeps a static ten-slot table of claimed touch finger IDs, where -1 marks a free slot. Callers
 * claim an ID with AddUsedFingerId and release it with RemoveUsedFingerId. LateUpdate frees any
 * slot whose ID is not among the current touches. It also records how far the mouse moved each
 * frame while the left button is held. The table is static and is created in Awake, so the static
 * methods depend on an instance having run Awake.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
	static int[]					fingerIds;

	public	Vector3?					oldMousePos = Vector3.zero;
	public	Vector3					deltaMousePos = Vector3.zero;

	// Use this for initialization
	private void Awake()
	{
		fingerIds = new int[10];
		for (int i = 0; i < fingerIds.Length; i++)
		{
			fingerIds[i] = -1;
		}
	}

	private void LateUpdate()
	{
		//マウスのカクつき対策
		deltaMousePos = oldMousePos != null ? (Input.mousePosition - oldMousePos.Value) : Vector3.zero;
		// Null after release, so the next press starts again from a zero delta.
		oldMousePos = Input.GetMouseButton(0) ? Input.mousePosition : null;

		//TouchBegan中のFINGERIDとTouch中のFINGERIDとで比較 same->continue wrong->massacre
		int tc = Input.touchCount;
		int[] tmp = new int[tc];
		if (tc > 0)
		{
			for (int i = 0; i < tc; i++)
			{
				tmp[i] = Input.GetTouch(i).fingerId;
			}
		}
		// A claim lasts only while its finger is still touching, which releases IDs that callers
		// never removed.
		for (int i = 0; i < fingerIds.Length; i++)
		{
			bool isStillTouched = false;
			for (int j = 0; j < tmp.Length; j++)
			{
				if (tmp[j] == fingerIds[i])
				{
					isStillTouched = true;
					break;
				}
			}
			if (!isStillTouched)
			{
				fingerIds[i] = -1;
			}
		}
	}

	//指定したfidに一致する{fingerId}が含まれているかどうか調べる
	public static bool ContainsFingerId(int fid)
	{
		for (int i = 0; i < fingerIds.Length; i++)
		{
			if (fingerIds[i] == fid) { return true; }
		}
		return false;
	}

	//指定した{fingerId}を使用中リストに登録する
	public static bool AddUsedFingerId(int fid)
	{
		// A second claim of the same ID succeeds without a duplicate entry. The method returns
		// false only when all ten slots are taken.
		if (ContainsFingerId(fid)) { return true; }

		for (int i = 0; i < fingerIds.Length; i++)
		{
			if (fingerIds[i] < 0)
			{
				fingerIds[i] = fid;
				return true;
			}
		}
		return false;
	}

	//指定した{fingerId}を使用中リストから除去する
	public static void RemoveUsedFingerId(int fid)
	{
		// Negative IDs are ignored, so the free marker can never be matched and cleared.
		if (fid >= 0)
		{
			for (int i = 0; i < fingerIds.Length; i++)
			{
				if (fingerIds[i] == fid)
				{
					fingerIds[i] = -1;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// On touch devices, returns the first touch in its Began phase. Otherwise, returns a
	/// left-button press made this frame. With neither, pos is zero.
	/// </summary>
	public static bool GetTouchBegan(out Vector2 pos)
	{
		if (CommonUtilBase.IsTouchDevice)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					pos = touch.position;
					return true;
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			pos = Input.mousePosition;
			return true;
		}
		pos = Vector2.zero;
		return false;
	}
}

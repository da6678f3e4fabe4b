/*
 * Stacks the transform's children in one column downward from local y zero, keeping each child's
 * z, then refreshes scrollbars of a UIDraggablePanel found in its parents. Layout runs at Start
 * and on any Update where repositionNow is set; earlier Reposition calls only set that flag.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GuildBulletinBoardGrid : MonoBehaviour
{
	/// <summary>
	/// リポジションをするかどうか
	/// </summary>
	public bool repositionNow = false;

	/// <summary>
	/// ソートするかどうか
	/// </summary>
	public bool sorted = false;

	public bool hideInactive = true;

	public float cellSpace;

	bool mStarted = false;

	// Use this for initialization
	void Start ()
	{
		mStarted = true;
		Reposition();
	}
	
	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	/// <summary>
	/// リポジション
	/// </summary>
	public void Reposition ()
	{
		if (!mStarted) 
		{
			repositionNow = true;
			return;
		}

		Transform myTrans = this.transform;
		List<Transform> myChildList = new List<Transform>(); 

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);

			if(t)
			{
				// With hideInactive off, inactive children also take a slot in the column.
				if (!hideInactive || NGUITools.GetActive(t.gameObject))
				{
					myChildList.Add(t);
				}
			}
		}

		if (sorted) 
		{
			myChildList.Sort(SortByName);
		}

		float start = 0f;

		for (int i = 0, cnt = myChildList.Count; i < cnt; ++i)
		{
			Transform t = myChildList[i];

			if(!NGUITools.GetActive(t.gameObject) && hideInactive)continue;
			float zz = t.localPosition.z;
			// Each child's step is its BoxCollider's y size, or 215 without one, plus cellSpace:
			// heights 100 and 50 with cellSpace 10 put three children at 0, -110 and -170.
			float size = 215f;

			BoxCollider comp = t.gameObject.GetComponent<BoxCollider>();
			if (comp != null) size = comp.size.y;
			
			t.localPosition = new Vector3(0f, start, zz);
			size += cellSpace;
			start -= size;
		}

		UIDraggablePanel panelPtr = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		
		if (panelPtr != null)panelPtr.UpdateScrollbars(true);
	}
}

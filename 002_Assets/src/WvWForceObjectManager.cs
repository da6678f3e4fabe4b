using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WvW のフィールドに置く勢力ごとのオブジェクト（旗など）。フィールドを占領している勢力のものを出す
/// </summary>
public class WvWForceObjectManager
{
	private readonly List<GameObject> m_objects = new List<GameObject>();
	private int m_fieldNo;
	private int m_forceType;

	/// <summary>
	/// フィールドの、その勢力のオブジェクトを出す（出ているものは消す）
	/// </summary>
	public IEnumerator CreateForceObjectTask(int fieldNo, int forceType)
	{
		Clear();
		m_fieldNo = fieldNo;
		m_forceType = forceType;

		WvWForceObjectElement[] elements = GlobalResources.instance.wvwForceObjectData.FindAll(fieldNo);
		if (elements == null)
		{
			yield break;
		}

		foreach (WvWForceObjectElement element in elements)
		{
			if (element.force_type != forceType)
			{
				continue;
			}

			Object prefab = null;
			yield return AssetBundleManager.LoadResourceStart((err, obj) => prefab = obj, element.resource_path);

			// 読み込み中に勢力やフィールドが変わったら出さない
			if (prefab == null || m_fieldNo != fieldNo || m_forceType != forceType)
			{
				continue;
			}
			m_objects.Add((GameObject)Object.Instantiate(prefab, element.position, element.rotation));
		}
	}

	/// <summary>
	/// 占領している勢力が変わった
	/// </summary>
	public void SetForceType(int forceType)
	{
		if (forceType == m_forceType)
		{
			return;
		}
		CommonUtilBase.StartCoroutine(CreateForceObjectTask(m_fieldNo, forceType));
	}

	/// <summary>
	/// 出しているオブジェクトを全て消す
	/// </summary>
	public void Clear()
	{
		foreach (GameObject obj in m_objects)
		{
			if (obj)
			{
				Object.Destroy(obj);
			}
		}
		m_objects.Clear();
	}
}

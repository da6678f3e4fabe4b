/*
 * Spawns an empty object at a given point that, on start, finds a marker effect, parents it to
 * itself at its origin and activates it. Destroying the object clears the static instance field
 * and removes the marker.
 */
using System.Collections;
using UnityEngine;

public class FirstLoginPleaseTouch : MonoBehaviour
{
	private static readonly string OBJECT_NAME = "FirstLoginPleaseTouch";

	private static readonly string MARKER_NAME = "MARKER_R";

	/// <summary>
	/// Set by every Awake; the destruction of any instance resets it to null.
	/// </summary>
	public static FirstLoginPleaseTouch inst;

	private GameObject m_MarkerObj;

	public static GameObject Create(Vector3 pos)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = OBJECT_NAME;
		gameObject.AddComponent<FirstLoginPleaseTouch>();
		gameObject.transform.position = pos;
		return gameObject;
	}

	private void Awake()
	{
		inst = this;
	}

	private void Start()
	{
		StartCoroutine(CreateMakerEffect(MARKER_NAME, Vector3.zero));
	}

	private IEnumerator CreateMakerEffect(string effectName, Vector3 pos)
	{
		// Without a matching effect entry the coroutine stops and no marker is shown.
		EffectElement effEle = GlobalResources.instance.effectData.find(effectName);
		if (effEle == null)
		{
			yield break;
		}
		m_MarkerObj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(effEle));
		// Repeats the lookup once per frame until an object comes back.
		while (m_MarkerObj == null)
		{
			yield return null;
			m_MarkerObj = EffectManager.inst.GetEffectObject(EffectManager.GetSystemEffectPath(effEle));
		}
		if (m_MarkerObj != null)
		{
			m_MarkerObj.transform.parent = base.transform;
			m_MarkerObj.transform.localPosition = pos;
			m_MarkerObj.transform.rotation = Quaternion.identity;
			CommonUtilBase.SetActiveRecursively(m_MarkerObj, active: true);
		}
	}

	private void OnDestroy()
	{
		inst = null;
		if (m_MarkerObj != null)
		{
			UnityEngine.Object.Destroy(m_MarkerObj);
		}
	}
}

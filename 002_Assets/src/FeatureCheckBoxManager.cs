using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティー募集の参加可能職業チェックボックス群の管理
/// </summary>
public class FeatureCheckBoxManager : MonoBehaviour
{
	// 職業ごとのチェックボックス
	[SerializeField] private UICheckbox[] m_CheckBoxes = new UICheckbox[0];
	// 各チェックボックスの職業No（m_CheckBoxes と同じ並び）
	[SerializeField] private int[] m_FeatureNos = new int[0];

	/// <summary>
	/// 全チェックボックスの入力可否を切り替える
	/// </summary>
	public void ChangeAllInputEnable(bool enable)
	{
		foreach (var checkBox in m_CheckBoxes)
		{
			var col = checkBox.GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = enable;
			}
		}
	}

	/// <summary>
	/// 指定の職業だけチェックした状態にする
	/// </summary>
	public void SetSelectState(int[] featureNo)
	{
		for (int i = 0; i < m_CheckBoxes.Length && i < m_FeatureNos.Length; i++)
		{
			m_CheckBoxes[i].isChecked = featureNo != null && System.Array.IndexOf(featureNo, m_FeatureNos[i]) >= 0;
		}
	}

	/// <summary>
	/// チェックされている職業の数
	/// </summary>
	public int GetFeatureFilterNum()
	{
		return GetSelectedFeatureNo().Length;
	}

	/// <summary>
	/// チェックされている職業No
	/// </summary>
	public int[] GetSelectedFeatureNo()
	{
		var result = new List<int>();
		for (int i = 0; i < m_CheckBoxes.Length && i < m_FeatureNos.Length; i++)
		{
			if (m_CheckBoxes[i].isChecked)
			{
				result.Add(m_FeatureNos[i]);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// 指定の職業が参加可能か（職業の指定がなければ誰でも参加可能）
	/// </summary>
	public bool IsSelectedCheck(int featureNo)
	{
		int[] selected = GetSelectedFeatureNo();
		return selected.Length == 0 || System.Array.IndexOf(selected, featureNo) >= 0;
	}

	/// <summary>
	/// フォーカス対象にするチェックボックスのオブジェクト
	/// </summary>
	public List<GameObject> GetAllGameObject()
	{
		var result = new List<GameObject>();
		foreach (var checkBox in m_CheckBoxes)
		{
			result.Add(checkBox.gameObject);
		}
		return result;
	}
}

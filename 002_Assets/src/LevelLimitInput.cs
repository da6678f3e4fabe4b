using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レベル帯（下限・上限）の入力
/// </summary>
public class LevelLimitInput : MonoBehaviour
{
	/** 下限の入力エリア */
	[SerializeField]
	private UIInput m_LowLevelInput;
	/** 上限の入力エリア */
	[SerializeField]
	private UIInput m_HighLevelInput;

	/// <summary>
	/// 入力が確定したときに呼ぶ（下限, 上限）
	/// </summary>
	public Action<int, int> input_update_function;

	private int m_low_level = 1;
	private int m_high_level;

	private void Awake()
	{
		m_high_level = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		m_LowLevelInput.text = m_low_level.ToString();
		m_HighLevelInput.text = m_high_level.ToString();
		m_LowLevelInput.onSubmit = SubmitLowLevel;
		m_HighLevelInput.onSubmit = SubmitHighLevel;
	}

	/// <summary>
	/// 下限を確定
	/// </summary>
	private void SubmitLowLevel(string text)
	{
		int level;
		if (!int.TryParse(text, out level))
		{
			// 数値以外なら元に戻す
			level = m_low_level;
		}
		m_low_level = Mathf.Clamp(level, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax());
		if (m_high_level < m_low_level)
		{
			m_high_level = m_low_level;
		}
		UpdateLevel();
	}

	/// <summary>
	/// 上限を確定
	/// </summary>
	private void SubmitHighLevel(string text)
	{
		int level;
		if (!int.TryParse(text, out level))
		{
			// 数値以外なら元に戻す
			level = m_high_level;
		}
		m_high_level = Mathf.Clamp(level, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax());
		if (m_high_level < m_low_level)
		{
			m_low_level = m_high_level;
		}
		UpdateLevel();
	}

	private void UpdateLevel()
	{
		m_LowLevelInput.text = m_low_level.ToString();
		m_HighLevelInput.text = m_high_level.ToString();
		if (input_update_function != null)
		{
			input_update_function(m_low_level, m_high_level);
		}
	}

	public List<GameObject> GetFocusObjectList()
	{
		return new List<GameObject> { m_LowLevelInput.gameObject, m_HighLevelInput.gameObject };
	}
}

using UnityEngine;

/// <summary>
/// 未入力の間は案内文（m_placeholderText）を表示する入力欄
/// </summary>
public class InputCheck : UIInput
{
	/// <summary>
	/// 未入力で選択されていない間に表示する案内文
	/// </summary>
	public string m_placeholderText = string.Empty;

	/// <summary>
	/// 案内文を表示する間のラベルのスケール（zero なら変えない）
	/// </summary>
	public Vector3 defaultFontSize = Vector3.zero;

	private Vector3? m_labelScale;
	private bool m_showPlaceholder;

	void LateUpdate()
	{
		if (label == null)
		{
			return;
		}

		bool show = !selected && string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(m_placeholderText);
		if (show)
		{
			if (!m_showPlaceholder)
			{
				m_labelScale = label.transform.localScale;
				if (defaultFontSize != Vector3.zero)
				{
					label.transform.localScale = defaultFontSize;
				}
			}
			label.text = m_placeholderText;
		}
		else if (m_showPlaceholder)
		{
			if (m_labelScale.HasValue)
			{
				label.transform.localScale = m_labelScale.Value;
			}
			label.text = string.IsNullOrEmpty(text) && !selected ? defaultText : text;
		}
		m_showPlaceholder = show;
	}
}

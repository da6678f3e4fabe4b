using UnityEngine;

/// <summary>
/// 名前だけを表示するスクロール選択バー
/// </summary>
public class NameBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;

	public static string ResPath
	{
		get
		{
			return "ui/Common/NameBar";
		}
	}

	/// <summary> 表示する名前 </summary>
	public string NameText
	{
		get
		{
			return m_NameLabel.text;
		}
		set
		{
			m_NameLabel.text = value;
		}
	}

	/// <summary> バーに紐づける文字列（呼び出し側のキー） </summary>
	public string ExAttr1 { get; set; }

	/// <summary> バーに紐づけるインデックス </summary>
	public int BarIdx { get; set; }

	protected virtual void Start()
	{
		// スクロールできる範囲を確定
		GetPanelRange();
	}

	/// <summary>
	/// 色の変更（選択中）
	/// </summary>
	public void ChangeSelectColor()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// 色の変更（非選択中）
	/// </summary>
	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}
}
